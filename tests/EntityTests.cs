/*
 * Tests of the Customer and Order entities on their own, and of a CustomersDomainContext loading
 * from the in-process service. Entities made here are never loaded, so their EntityContainer stays
 * null. Load returns before any entity arrives, so ContextTests runs the dispatcher after each
 * batch of loads.
 */
using System.ComponentModel.DataAnnotations;
using System.ServiceModel.DomainServices.Client;
using System.Windows;
using EditItemsWithDetails_RIA.Web;
using Xunit;

namespace EditItemsWithDetails_RIA.Tests
{
    public class EntityTests
    {
        [Fact]
        public void OrdersAndCustomerStayInSyncOnAddReassignAndRemove()
        {
            var vinet = new Customer { CustomerID = "VINET" };
            var tomsp = new Customer { CustomerID = "TOMSP" };
            var order = new Order { OrderID = 10248 };

            vinet.Orders.Add(order);
            Assert.Same(vinet, order.Customer);
            Assert.Equal("VINET", order.CustomerID);

            // Orders passes even the entities added to it through its filter, so reassigning is
            // expected to drop the order from VINET's Orders without any Remove.
            order.Customer = tomsp;
            Assert.Empty(vinet.Orders);
            Assert.Same(order, Assert.Single(tomsp.Orders));
            Assert.Equal("TOMSP", order.CustomerID);

            tomsp.Orders.Remove(order);
            Assert.Empty(tomsp.Orders);
            Assert.Null(order.Customer);
            Assert.Null(order.CustomerID);
        }

        [Fact]
        public void Order1CarriesTheOrderID()
        {
            var order = new Order { OrderID = 1 };
            var other = new Order { OrderID = 10249 };

            // Expected to copy the other order's key into this one (10249 replaces 1) and to point
            // the other's Orders1 back at it.
            order.Order1 = other;

            Assert.Equal(10249, order.OrderID);
            Assert.Same(order, other.Orders1);
        }

        [Fact]
        public void ARefusedValueLeavesTheFieldAsItWasAndANewKeyMayChange()
        {
            var order = new Order { ShipCity = "Reims" };
            var customer = new Customer { CustomerID = "ERNSH", CompanyName = "Ernst Handel" };

            // Validation runs before the field is set, so each refused value throws and the old
            // values remain.
            Assert.Throws<ValidationException>(() => order.ShipCity = "Sixteen letters!");
            Assert.Throws<ValidationException>(() => customer.CompanyName = null);
            Assert.Throws<ValidationException>(() => customer.CustomerID = "ERNSTH");

            Assert.Equal("Reims", order.ShipCity);
            Assert.Equal("Ernst Handel", customer.CompanyName);
            // This customer was never loaded, so its EntityContainer is null and, unlike VINET
            // below, the key may change: five letters pass where six failed.
            customer.CustomerID = "ERNST";
            Assert.Equal("ERNST", customer.CustomerID);
        }
    }

    public class ContextTests
    {
        [Fact]
        public void LoadsMergeByIdentityAndALoadedKeyStays()
        {
            var context = new CustomersDomainContext(new Uri(Host.Service + "EditItemsWithDetails_RIA-Web-CustomersDomainService.svc"));
            LoadOperation<Customer> first = context.Load(context.GetCustomersQuery());
            Assert.Empty(first.Entities);
            // Run handles the completion that Load queued, which merges the customers into the
            // context.
            Deployment.Current.Dispatcher.Run();
            Customer vinet = first.Entities.Single(customer => customer.CustomerID == "VINET");
            vinet.City = "Lyon";

            LoadOperation<Customer> second = context.Load(context.GetCustomersQuery());
            LoadOperation<Order> orders = context.Load(context.GetOrdersQuery());
            Deployment.Current.Dispatcher.Run();

            // Merge returns the customer already kept for an identity, so the second load gives
            // the same instances and keeps the City edit.
            Assert.Equal(first.Entities, second.Entities);
            Assert.Equal(11, context.Customers.Count());
            Assert.Equal("Lyon", vinet.City);
            Assert.Equal(12, orders.Entities.Count());
            Assert.Throws<InvalidOperationException>(() => vinet.CustomerID = "VINEX");
            Assert.Equal("VINET", vinet.CustomerID);

            Order order = context.Orders.Single(o => o.OrderID == 10248);
            Assert.Same(vinet, order.Customer);
            // The loaded order's Customer is unassigned, so each read filters the loaded customers
            // by the current key and now finds TOMSP.
            order.CustomerID = "TOMSP";
            Assert.Same(context.Customers.Single(customer => customer.CustomerID == "TOMSP"), order.Customer);
            Assert.DoesNotContain(order, vinet.Orders);

            Assert.Throws<InvalidOperationException>(() => context.EntityContainer.GetEntitySet<Entity>());
        }
    }
}
