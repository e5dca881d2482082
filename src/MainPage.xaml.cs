/*
 * Builds one domain context per page, loads every customer and up to ten orders into it so orders
 * can find their customers, and binds the grid to those orders.
 */
using System.Windows;
using System.Windows.Controls;
using System.ServiceModel.DomainServices.Client;
using EditItemsWithDetails_RIA.Web;

namespace EditItemsWithDetails_RIA
{
    public partial class MainPage : UserControl
    {
        CustomersDomainContext context = new CustomersDomainContext();

        public MainPage()
        {
            InitializeComponent();

            EntityQuery<Order> query = context.GetOrdersQuery().Take(10);

            context.Load(context.GetCustomersQuery());

            LoadOperation<Order> loadOrders = context.Load(query);

            ordersGrid.ItemsSource = loadOrders.Entities;

        }
    }
}
