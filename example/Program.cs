// The browser plug-in's part: example <address> [row [Field=value ...]]
// Sets the application's source under <address>, starts the App and runs its dispatcher until idle; then selects the
// row (1 = the first) as a click would, enters each value in the details TextBox bound to Field, prints the page.
using System.Windows;
using System.Windows.Controls;
using EditItemsWithDetails_RIA;
using EditItemsWithDetails_RIA.Web;
using Telerik.Windows.Controls;

if (args.Length == 0)
{
    Console.Error.WriteLine("usage: example <address> [row [Field=value ...]]   (address: http://127.0.0.1:5080/ for one)");
    return 2;
}
var app = new App();
app.Host.Source = new Uri(new Uri(args[0]), "ClientBin/EditItemsWithDetails_RIA.xap");
app.Start();
Deployment.Current.Dispatcher.Run();

var page = (MainPage)app.RootVisual;
var grid = (RadGridView)page.FindName("ordersGrid");
var presenter = (DetailsPresenter)page.FindName("DetailsPresenter");
grid.SelectedItem = args.Length > 1 ? grid.Items.ElementAtOrDefault(int.Parse(args[1]) - 1) : null;
var details = presenter.Content as Panel;
if (details != null)
{
    foreach (string[] input in args.Skip(2).Select(arg => arg.Split('=', 2)))
    {
        details.Children.OfType<TextBox>().Single(box => box.GetBinding("Text").Path == input[0]).Text = input[1];
    }
}

foreach (Order order in grid.Items)
{
    Console.WriteLine($"{(order == grid.SelectedItem ? '>' : ' ')} {order.OrderID} {order.CustomerID} {order.Customer?.CompanyName} | {order.ShipName} | {order.ShipAddress} | {order.ShipCity} | {order.ShipCountry}");
}
foreach (var (label, box) in details?.Children.OfType<TextBlock>().Zip(details.Children.OfType<TextBox>()) ?? [])
{
    Console.WriteLine($"{label.Text}: {box.Text}");
}
app.Stop();
return 0;
