/*
 * Defines the client-side order entity. Scalar members share one setter pattern: skip when
 * unchanged, announce the coming change, validate, store, announce the change. Three references
 * are built lazily as EntityRef objects, each with a filter that matches by key: Customer by
 * CustomerID, and Order1 and Orders1 both by OrderID. Each reference setter clears the old link,
 * adjusts the matching key where it owns one, sets the new link and then updates the other end,
 * and that order lets the reciprocal calls find nothing left to change. GetIdentity returns
 * OrderID.
 */
namespace EditItemsWithDetails_RIA.Web
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.ServiceModel.DomainServices.Client;
    using System.Xml.Serialization;

    /// <summary>
    /// The 'Order' entity class.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EditItemsWithDetails_RIA.Web")]
    public sealed class Order : Entity
    {
        /// <summary>
        /// Created on first read of Customer, not at construction.
        /// </summary>
        private EntityRef<Customer> _customer;
        private string _customerID;
        private Nullable<int> _employeeID;
        private Nullable<decimal> _freight;
        /// <summary>
        /// The two self-references both match other orders by OrderID; Order1 is the foreign-key
        /// end and Orders1 the other end.
        /// </summary>
        private EntityRef<Order> _order1;
        private Nullable<DateTime> _orderDate;
        private int _orderID;
        private EntityRef<Order> _orders1;
        private Nullable<DateTime> _requiredDate;
        private string _shipAddress;
        private string _shipCity;
        private string _shipCountry;
        private string _shipName;
        private Nullable<DateTime> _shippedDate;
        private string _shipPostalCode;
        private string _shipRegion;
        private Nullable<int> _shipVia;

        [Association("Customer_Order", "CustomerID", "CustomerID", IsForeignKey = true)]
        [XmlIgnore()]
        public Customer Customer
        {
            get
            {
                if (this._customer == null)
                {
                    this._customer = new EntityRef<Customer>(this, "Customer", this.FilterCustomer);
                }
                return this._customer.Entity;
            }
            set
            {
                // Reading through the getter, not the field, makes sure _customer exists before
                // the writes to _customer.Entity below.
                Customer previous = this.Customer;
                if (previous != value)
                {
                    this.ValidateProperty("Customer", value);
                    // The reference is cleared before Remove because Remove runs the old
                    // customer's detach callback, which sets this Customer to null; since the
                    // reference already reads null, that nested call sees no change and returns at
                    // once.
                    if (previous != null)
                    {
                        this._customer.Entity = null;
                        previous.Orders.Remove(this);
                    }
                    // The key follows the reference: linking to a customer with key "ABCDE" sets
                    // CustomerID to "ABCDE", and unlinking sets it to null.
                    if (value != null)
                    {
                        this.CustomerID = value.CustomerID;
                    }
                    else
                    {
                        this.CustomerID = null;
                    }
                    // The reference is set before Add so that the attach callback Add runs, which
                    // assigns this Customer again, finds the same customer already in place and
                    // does nothing.
                    this._customer.Entity = value;
                    if (value != null)
                    {
                        value.Orders.Add(this);
                    }
                    // Only a property-change notice for Customer; the key change has already
                    // raised its own member notices.
                    this.RaisePropertyChanged("Customer");
                }
            }
        }

        /// <summary>
        /// Holds the customer key; its five-character limit matches Customer.CustomerID, and
        /// without Required a null value passes validation, which is what unlinking the customer
        /// stores.
        /// </summary>
        [DataMember()]
        [RoundtripOriginal()]
        [StringLength(5)]
        public string CustomerID
        {
            get
            {
                return this._customerID;
            }
            set
            {
                if (this._customerID != value)
                {
                    this.RaiseDataMemberChanging("CustomerID");
                    this.ValidateProperty("CustomerID", value);
                    this._customerID = value;
                    this.RaiseDataMemberChanged("CustomerID");
                }
            }
        }

        /// <summary>
        /// Nullable comparison: null against 5 counts as a change, while null against null does
        /// not, so clearing an already empty value raises nothing.
        /// </summary>
        [DataMember()]
        public Nullable<int> EmployeeID
        {
            get
            {
                return this._employeeID;
            }
            set
            {
                if (this._employeeID != value)
                {
                    this.RaiseDataMemberChanging("EmployeeID");
                    this.ValidateProperty("EmployeeID", value);
                    this._employeeID = value;
                    this.RaiseDataMemberChanged("EmployeeID");
                }
            }
        }

        [DataMember()]
        public Nullable<decimal> Freight
        {
            get
            {
                return this._freight;
            }
            set
            {
                // Decimal equality ignores scale, so replacing 1.5 with 1.50 counts as no change
                // and raises no notices.
                if (this._freight != value)
                {
                    this.RaiseDataMemberChanging("Freight");
                    this.ValidateProperty("Freight", value);
                    this._freight = value;
                    this.RaiseDataMemberChanged("Freight");
                }
            }
        }

        /// <summary>
        /// Foreign-key end of the Order_Order association, which pairs orders through OrderID on
        /// both sides.
        /// </summary>
        [Association("Order_Order", "OrderID", "OrderID", IsForeignKey = true)]
        [XmlIgnore()]
        public Order Order1
        {
            get
            {
                if (this._order1 == null)
                {
                    this._order1 = new EntityRef<Order>(this, "Order1", this.FilterOrder1);
                }
                return this._order1.Entity;
            }
            set
            {
                // Reading through the getter makes sure _order1 exists before it is written.
                Order previous = this.Order1;
                if (previous != value)
                {
                    this.ValidateProperty("Order1", value);
                    if (previous != null)
                    {
                        // Cleared first so that previous.Orders1 = null, whose setter in turn
                        // clears the Order1 of the order its Orders1 held, finds nothing to change
                        // when that order is this one.
                        this._order1.Entity = null;
                        previous.Orders1 = null;
                    }
                    if (value != null)
                    {
                        // Linking copies the other order's OrderID into this order's own key;
                        // unlinking sets that key to 0, the int default.
                        this.OrderID = value.OrderID;
                    }
                    else
                    {
                        this.OrderID = default(int);
                    }
                    // Set before value.Orders1 = this so that the reciprocal setter, which assigns
                    // this Order1 back to value, sees no change.
                    this._order1.Entity = value;
                    if (value != null)
                    {
                        value.Orders1 = this;
                    }
                    this.RaisePropertyChanged("Order1");
                }
            }
        }

        [DataMember()]
        public Nullable<DateTime> OrderDate
        {
            get
            {
                return this._orderDate;
            }
            set
            {
                if (this._orderDate != value)
                {
                    this.RaiseDataMemberChanging("OrderDate");
                    this.ValidateProperty("OrderDate", value);
                    this._orderDate = value;
                    this.RaiseDataMemberChanged("OrderDate");
                }
            }
        }

        /// <summary>
        /// The key of the entity, also returned by GetIdentity; RoundtripOriginal sends its
        /// original value back with submitted changes. Order1's setter writes to it.
        /// </summary>
        [DataMember()]
        [Key()]
        [RoundtripOriginal()]
        public int OrderID
        {
            get
            {
                return this._orderID;
            }
            set
            {
                if (this._orderID != value)
                {
                    this.RaiseDataMemberChanging("OrderID");
                    this.ValidateProperty("OrderID", value);
                    this._orderID = value;
                    this.RaiseDataMemberChanged("OrderID");
                }
            }
        }

        /// <summary>
        /// The other end of Order_Order; unlike Order1 its setter changes no key and only keeps the
        /// two references in step.
        /// </summary>
        [Association("Order_Order", "OrderID", "OrderID")]
        [XmlIgnore()]
        public Order Orders1
        {
            get
            {
                if (this._orders1 == null)
                {
                    this._orders1 = new EntityRef<Order>(this, "Orders1", this.FilterOrders1);
                }
                return this._orders1.Entity;
            }
            set
            {
                // Reading through the getter makes sure _orders1 exists before it is written.
                Order previous = this.Orders1;
                if (previous != value)
                {
                    this.ValidateProperty("Orders1", value);
                    if (previous != null)
                    {
                        // Cleared first so that previous.Order1 = null, which in turn clears the
                        // Orders1 of the order its Order1 held, finds nothing to change when that
                        // order is this one.
                        this._orders1.Entity = null;
                        previous.Order1 = null;
                    }
                    // Set before value.Order1 = this so the reciprocal call back into this setter
                    // sees value already in place and stops there.
                    this._orders1.Entity = value;
                    if (value != null)
                    {
                        value.Order1 = this;
                    }
                    this.RaisePropertyChanged("Orders1");
                }
            }
        }

        [DataMember()]
        public Nullable<DateTime> RequiredDate
        {
            get
            {
                return this._requiredDate;
            }
            set
            {
                if (this._requiredDate != value)
                {
                    this.RaiseDataMemberChanging("RequiredDate");
                    this.ValidateProperty("RequiredDate", value);
                    this._requiredDate = value;
                    this.RaiseDataMemberChanged("RequiredDate");
                }
            }
        }

        /// <summary>
        /// A 60-character limit: an address of 61 characters fails validation in the setter.
        /// </summary>
        [DataMember()]
        [StringLength(60)]
        public string ShipAddress
        {
            get
            {
                return this._shipAddress;
            }
            set
            {
                if (this._shipAddress != value)
                {
                    this.RaiseDataMemberChanging("ShipAddress");
                    this.ValidateProperty("ShipAddress", value);
                    this._shipAddress = value;
                    this.RaiseDataMemberChanged("ShipAddress");
                }
            }
        }

        [DataMember()]
        [StringLength(15)]
        public string ShipCity
        {
            get
            {
                return this._shipCity;
            }
            set
            {
                if (this._shipCity != value)
                {
                    this.RaiseDataMemberChanging("ShipCity");
                    this.ValidateProperty("ShipCity", value);
                    this._shipCity = value;
                    this.RaiseDataMemberChanged("ShipCity");
                }
            }
        }

        [DataMember()]
        [StringLength(15)]
        public string ShipCountry
        {
            get
            {
                return this._shipCountry;
            }
            set
            {
                if (this._shipCountry != value)
                {
                    this.RaiseDataMemberChanging("ShipCountry");
                    this.ValidateProperty("ShipCountry", value);
                    this._shipCountry = value;
                    this.RaiseDataMemberChanged("ShipCountry");
                }
            }
        }

        [DataMember()]
        [StringLength(40)]
        public string ShipName
        {
            get
            {
                return this._shipName;
            }
            set
            {
                if (this._shipName != value)
                {
                    this.RaiseDataMemberChanging("ShipName");
                    this.ValidateProperty("ShipName", value);
                    this._shipName = value;
                    this.RaiseDataMemberChanged("ShipName");
                }
            }
        }

        /// <summary>
        /// Nullable DateTime comparison: two values with the same ticks count as unchanged, and
        /// null differs from any date.
        /// </summary>
        [DataMember()]
        public Nullable<DateTime> ShippedDate
        {
            get
            {
                return this._shippedDate;
            }
            set
            {
                if (this._shippedDate != value)
                {
                    this.RaiseDataMemberChanging("ShippedDate");
                    this.ValidateProperty("ShippedDate", value);
                    this._shippedDate = value;
                    this.RaiseDataMemberChanged("ShippedDate");
                }
            }
        }

        [DataMember()]
        [StringLength(10)]
        public string ShipPostalCode
        {
            get
            {
                return this._shipPostalCode;
            }
            set
            {
                if (this._shipPostalCode != value)
                {
                    this.RaiseDataMemberChanging("ShipPostalCode");
                    this.ValidateProperty("ShipPostalCode", value);
                    this._shipPostalCode = value;
                    this.RaiseDataMemberChanged("ShipPostalCode");
                }
            }
        }

        [DataMember()]
        [StringLength(15)]
        public string ShipRegion
        {
            get
            {
                return this._shipRegion;
            }
            set
            {
                if (this._shipRegion != value)
                {
                    this.RaiseDataMemberChanging("ShipRegion");
                    this.ValidateProperty("ShipRegion", value);
                    this._shipRegion = value;
                    this.RaiseDataMemberChanged("ShipRegion");
                }
            }
        }

        [DataMember()]
        public Nullable<int> ShipVia
        {
            get
            {
                return this._shipVia;
            }
            set
            {
                if (this._shipVia != value)
                {
                    this.RaiseDataMemberChanging("ShipVia");
                    this.ValidateProperty("ShipVia", value);
                    this._shipVia = value;
                    this.RaiseDataMemberChanged("ShipVia");
                }
            }
        }

        /// <summary>
        /// The EntityRef uses this filter to pick the customer for this order; == on strings is
        /// ordinal and case-sensitive, so "abcde" does not match "ABCDE".
        /// </summary>
        private bool FilterCustomer(Customer entity)
        {
            return (entity.CustomerID == this.CustomerID);
        }

        /// <summary>
        /// Both this filter and FilterOrders1 pick orders whose OrderID equals this order's
        /// OrderID.
        /// </summary>
        private bool FilterOrder1(Order entity)
        {
            return (entity.OrderID == this.OrderID);
        }

        private bool FilterOrders1(Order entity)
        {
            return (entity.OrderID == this.OrderID);
        }

        /// <summary>
        /// Computes a value from the key fields that uniquely identifies this entity instance.
        /// </summary>
        public override object GetIdentity()
        {
            // Returns the key boxed as an object; an order whose key was never set reports 0.
            return this._orderID;
        }
    }
}
