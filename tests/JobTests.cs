/*
 * End-to-end tests that start the application as the plug-in would, through Host.Start, and then
 * inspect the MainPage it shows. They cover the grid's orders and their customers, editing the
 * selected order through the details TextBoxes, and the report of failed loads. All of them share
 * the process's one application and dispatcher, so Host's assembly attribute runs them in turn.
 */
using System.Reflection;
using System.Text.Json;
using System.Windows.Controls;
using EditItemsWithDetails_RIA.Web;
using Telerik.Windows.Controls;
using Xunit;

namespace EditItemsWithDetails_RIA.Tests
{
    public class JobTests
    {
        [Fact]
        public void StartShowsTheFirstTenOrdersWithTheirCustomers()
        {
            App app = Host.Start(Host.Service);

            var page = Assert.IsType<MainPage>(app.RootVisual);
            var grid = Assert.IsType<RadGridView>(page.FindName("ordersGrid"));
            Assert.Same(WebContext.Current, Assert.Single(app.ApplicationLifetimeObjects));
            var orders = grid.Items.Cast<Order>().ToList();
            Assert.Equal(Enumerable.Range(10248, 10), orders.Select(order => order.OrderID));
            var companies = JsonDocument.Parse(File.ReadAllText("northwind.json")).RootElement.GetProperty("Customers").EnumerateArray()
                .ToDictionary(customer => customer.GetProperty("CustomerID").GetString(), customer => customer.GetProperty("CompanyName").GetString());
            // The page's context is a private field read by reflection, so renaming that field
            // breaks this test.
            var context = (CustomersDomainContext)typeof(MainPage).GetField("context", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
            Assert.Equal(companies.Keys.Order(), context.Customers.Select(customer => customer.CustomerID).Order());
            foreach (Order order in orders)
            {
                // Each Customer must be the very instance kept in the context, not a copy.
                Assert.Same(context.Customers.Single(customer => customer.CustomerID == order.CustomerID), order.Customer);
                Assert.Equal(companies[order.CustomerID], order.Customer.CompanyName);
            }
        }

        [Fact]
        public void TheSelectedOrderIsEditedInTheDetails()
        {
            var page = (MainPage)Host.Start(Host.Service).RootVisual;
            var grid = (RadGridView)page.FindName("ordersGrid");
            var presenter = (DetailsPresenter)page.FindName("DetailsPresenter");
            Assert.Null(presenter.Content);

            var order = (Order)grid.Items.ElementAt(2);
            grid.SelectedItem = order;
            // Reading Content after the selection loads the details template with the order as its
            // DataContext. The third box is bound to ShipCity.
            var boxes = ((Panel)presenter.Content).Children.OfType<TextBox>().ToList();
            Assert.Equal(new[] { "Hanari Carnes", "Rua do Paço, 67", "Rio de Janeiro", "Brazil" }, boxes.Select(box => box.Text));

            boxes[2].Text = "Lyon";
            Assert.Equal("Lyon", ((Order)grid.Items.ElementAt(2)).ShipCity);
            // A 16-character city is refused, so the order and, through the binding, the box are
            // expected to keep Lyon.
            boxes[2].Text = "Sixteen letters!";
            Assert.Equal("Lyon", order.ShipCity);
            Assert.Equal("Lyon", boxes[2].Text);
        }

        [Fact]
        public void AnUnhandledLoadErrorIsReportedToThePageScript()
        {
            TextWriter console = Console.Error;
            var script = new StringWriter();
            Console.SetError(script);
            try
            {
                // Nothing listens at a fresh free address, so both queries fail, and each Load
                // completion throws while the dispatcher runs.
                Host.Start(Host.FreeAddress());
            }
            finally
            {
                // Restored in finally so that later tests write to the real stream.
                Console.SetError(console);
            }

            Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application ", script.ToString());
            Assert.Contains("Load operation failed for query 'GetCustomers'", script.ToString());
            Assert.Contains("Load operation failed for query 'GetOrders'", script.ToString());
        }
    }
}
