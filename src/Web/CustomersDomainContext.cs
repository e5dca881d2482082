namespace EditItemsWithDetails_RIA.Web
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.ServiceModel.DomainServices.Client;
    using System.ServiceModel.Web;

    /// <summary>
    /// The domain context corresponding to the 'CustomersDomainService' domain service.
    /// </summary>
    public sealed class CustomersDomainContext : DomainContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomersDomainContext"/> class.
        /// </summary>
        public CustomersDomainContext() :
            this(new WebDomainClient<ICustomersDomainServiceContract>(new Uri("EditItemsWithDetails_RIA-Web-CustomersDomainService.svc", UriKind.Relative)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomersDomainContext"/> class with the specified service URI.
        /// </summary>
        public CustomersDomainContext(Uri serviceUri) :
            this(new WebDomainClient<ICustomersDomainServiceContract>(serviceUri))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomersDomainContext"/> class with the specified <paramref name="domainClient"/>.
        /// </summary>
        public CustomersDomainContext(DomainClient domainClient) :
            base(domainClient)
        {
        }

        /// <summary>
        /// Gets the set of <see cref="Customer"/> entity instances that have been loaded into this <see cref="CustomersDomainContext"/> instance.
        /// </summary>
        public EntitySet<Customer> Customers
        {
            // Returns the one shared set held by the entity container, so every load into this
            // context adds Customer entities to the same collection.
            get
            {
                // The set exists because CustomersDomainContextEntityContainer registers Customer
                // in its constructor; this lookup depends on that registration.
                return base.EntityContainer.GetEntitySet<Customer>();
            }
        }

        /// <summary>
        /// Gets the set of <see cref="Order"/> entity instances that have been loaded into this <see cref="CustomersDomainContext"/> instance.
        /// </summary>
        public EntitySet<Order> Orders
        {
            // Orders loaded by any query into this context are merged into this single set by
            // identity, which is OrderID.
            get
            {
                // The set exists because CustomersDomainContextEntityContainer registers Order in
                // its constructor; this lookup depends on that registration.
                return base.EntityContainer.GetEntitySet<Order>();
            }
        }

        /// <summary>
        /// Creates a new query for 'GetCustomers'.
        /// </summary>
        public EntityQuery<Customer> GetCustomersQuery()
        {
            // The name passed here must match this method's own name, since it is the method whose
            // parameters get validated.
            this.ValidateMethod("GetCustomersQuery", null);
            // "GetCustomers" must match the service operation name behind BeginGetCustomers; the
            // query takes no parameters.
            return base.CreateQuery<Customer>("GetCustomers", null, false, true);
        }

        /// <summary>
        /// Creates a new query for 'GetOrders'.
        /// </summary>
        public EntityQuery<Order> GetOrdersQuery()
        {
            // The name passed here must match this method's own name, since it is the method whose
            // parameters get validated.
            this.ValidateMethod("GetOrdersQuery", null);
            // Callers can compose further operators such as Take onto the returned query before
            // loading it.
            return base.CreateQuery<Order>("GetOrders", null, false, true);
        }

        /// <summary>
        /// Creates a new EntityContainer for this DomainContext's EntitySets.
        /// </summary>
        protected override EntityContainer CreateEntityContainer()
        {
            // Called by the base DomainContext to build the container that holds the entity sets
            // read by Customers and Orders.
            return new CustomersDomainContextEntityContainer();
        }

        /// <summary>
        /// Declares one entity set per entity type this context can load or submit.
        /// </summary>
        internal sealed class CustomersDomainContextEntityContainer : EntityContainer
        {
            public CustomersDomainContextEntityContainer()
            {
                // EntitySetOperations.All allows client-side add, edit and remove, so these can be
                // sent to the service through SubmitChanges.
                this.CreateEntitySet<Customer>(EntitySetOperations.All);
                this.CreateEntitySet<Order>(EntitySetOperations.All);
            }
        }

        /// <summary>
        /// Service contract for the 'CustomersDomainService' domain service.
        /// </summary>
        [ServiceContract()]
        public interface ICustomersDomainServiceContract
        {
            /// <summary>
            /// The Action and ReplyAction strings must match the service side exactly, or the calls
            /// will not be routed.
            /// </summary>
            [FaultContract(typeof(DomainServiceFault), Action = "http://tempuri.org/CustomersDomainService/GetCustomersDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/CustomersDomainService/GetCustomers", ReplyAction = "http://tempuri.org/CustomersDomainService/GetCustomersResponse")]
            [WebGet()]
            IAsyncResult BeginGetCustomers(AsyncCallback callback, object asyncState);

            /// <summary>
            /// Completes the BeginGetCustomers call and returns the customers that were sent back.
            /// </summary>
            QueryResult<Customer> EndGetCustomers(IAsyncResult result);

            [FaultContract(typeof(DomainServiceFault), Action = "http://tempuri.org/CustomersDomainService/GetOrdersDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/CustomersDomainService/GetOrders", ReplyAction = "http://tempuri.org/CustomersDomainService/GetOrdersResponse")]
            [WebGet()]
            IAsyncResult BeginGetOrders(AsyncCallback callback, object asyncState);

            /// <summary>
            /// Completes the BeginGetOrders call and returns the orders that were sent back.
            /// </summary>
            QueryResult<Order> EndGetOrders(IAsyncResult result);

            /// <summary>
            /// SubmitChanges has no WebGet, unlike the two queries, because it sends a change set
            /// in the request.
            /// </summary>
            [FaultContract(typeof(DomainServiceFault), Action = "http://tempuri.org/CustomersDomainService/SubmitChangesDomainServiceFault", Name = "DomainServiceFault", Namespace = "DomainServices")]
            [OperationContract(AsyncPattern = true, Action = "http://tempuri.org/CustomersDomainService/SubmitChanges", ReplyAction = "http://tempuri.org/CustomersDomainService/SubmitChangesResponse")]
            IAsyncResult BeginSubmitChanges(IEnumerable<ChangeSetEntry> changeSet, AsyncCallback callback, object asyncState);

            /// <summary>
            /// Completes BeginSubmitChanges and returns the change set entries that come back from
            /// the service.
            /// </summary>
            IEnumerable<ChangeSetEntry> EndSubmitChanges(IAsyncResult result);
        }
    }
}
