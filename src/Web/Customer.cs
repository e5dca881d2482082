/*
 * Defines the client-side customer entity that a domain context loads, tracks and validates. Each
 * string member follows one setter pattern: skip when the value is unchanged, announce the coming
 * change, validate against the member's attributes, store, then announce the change. CustomerID is
 * the key, and GetIdentity returns it so the context can tell customers apart. The Orders
 * collection is built on first read and is kept in step with each order's Customer reference
 * through attach and detach callbacks, while its filter picks orders whose CustomerID equals this
 * customer's.
 */
namespace EditItemsWithDetails_RIA.Web
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.ServiceModel.DomainServices.Client;
    using System.Xml.Serialization;

    /// <summary>
    /// The 'Customer' entity class.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EditItemsWithDetails_RIA.Web")]
    public sealed class Customer : Entity
    {
        /// <summary>
        /// Backing fields for the data members; each string one is written only by its setter,
        /// after validation has run on the new value.
        /// </summary>
        private string _address;
        private string _city;
        private string _companyName;
        private string _contactName;
        private string _contactTitle;
        private string _country;
        private string _customerID;
        private string _fax;
        /// <summary>
        /// Stays null until Orders is first read.
        /// </summary>
        private EntityCollection<Order> _orders;
        private string _phone;
        private string _postalCode;
        private string _region;

        [DataMember()]
        [StringLength(60)]
        public string Address
        {
            get
            {
                return this._address;
            }
            set
            {
                // String equality here is by value, so assigning an equal string raises no notices
                // and leaves the entity unchanged.
                if (this._address != value)
                {
                    // The changing notice precedes the write and the changed notice follows it, so
                    // the entity is told of the edit on both sides of the store.
                    this.RaiseDataMemberChanging("Address");
                    this.ValidateProperty("Address", value);
                    this._address = value;
                    this.RaiseDataMemberChanged("Address");
                }
            }
        }

        [DataMember()]
        [StringLength(15)]
        public string City
        {
            get
            {
                return this._city;
            }
            set
            {
                if (this._city != value)
                {
                    this.RaiseDataMemberChanging("City");
                    this.ValidateProperty("City", value);
                    this._city = value;
                    this.RaiseDataMemberChanged("City");
                }
            }
        }

        /// <summary>
        /// Required plus a 40-character limit: null or empty fails validation, and so does a
        /// 41-character name.
        /// </summary>
        [DataMember()]
        [Required()]
        [StringLength(40)]
        public string CompanyName
        {
            get
            {
                return this._companyName;
            }
            set
            {
                if (this._companyName != value)
                {
                    this.RaiseDataMemberChanging("CompanyName");
                    this.ValidateProperty("CompanyName", value);
                    this._companyName = value;
                    this.RaiseDataMemberChanged("CompanyName");
                }
            }
        }

        [DataMember()]
        [StringLength(30)]
        public string ContactName
        {
            get
            {
                return this._contactName;
            }
            set
            {
                if (this._contactName != value)
                {
                    this.RaiseDataMemberChanging("ContactName");
                    this.ValidateProperty("ContactName", value);
                    this._contactName = value;
                    this.RaiseDataMemberChanged("ContactName");
                }
            }
        }

        [DataMember()]
        [StringLength(30)]
        public string ContactTitle
        {
            get
            {
                return this._contactTitle;
            }
            set
            {
                if (this._contactTitle != value)
                {
                    this.RaiseDataMemberChanging("ContactTitle");
                    this.ValidateProperty("ContactTitle", value);
                    this._contactTitle = value;
                    this.RaiseDataMemberChanged("ContactTitle");
                }
            }
        }

        [DataMember()]
        [StringLength(15)]
        public string Country
        {
            get
            {
                return this._country;
            }
            set
            {
                if (this._country != value)
                {
                    this.RaiseDataMemberChanging("Country");
                    this.ValidateProperty("Country", value);
                    this._country = value;
                    this.RaiseDataMemberChanged("Country");
                }
            }
        }

        /// <summary>
        /// The key: Editable(false, AllowInitialValue = true) allows a value to be given while the
        /// entity is new but not edited afterwards, and RoundtripOriginal sends the original value
        /// back with submitted changes.
        /// </summary>
        [DataMember()]
        [Editable(false, AllowInitialValue = true)]
        [Key()]
        [Required()]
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
                    // Unlike the other setters, this one skips the member-changing and
                    // member-changed calls and raises only a property-change notice.
                    this.ValidateProperty("CustomerID", value);
                    this._customerID = value;
                    this.RaisePropertyChanged("CustomerID");
                }
            }
        }

        [DataMember()]
        [StringLength(24)]
        public string Fax
        {
            get
            {
                return this._fax;
            }
            set
            {
                if (this._fax != value)
                {
                    this.RaiseDataMemberChanging("Fax");
                    this.ValidateProperty("Fax", value);
                    this._fax = value;
                    this.RaiseDataMemberChanged("Fax");
                }
            }
        }

        /// <summary>
        /// Links this customer to every order whose CustomerID matches this CustomerID; it has no
        /// setter, so membership changes through the collection or through each order's Customer.
        /// </summary>
        [Association("Customer_Order", "CustomerID", "CustomerID")]
        [XmlIgnore()]
        public EntityCollection<Order> Orders
        {
            get
            {
                if (this._orders == null)
                {
                    // The filter decides which loaded orders belong here, and the attach and
                    // detach callbacks run when orders are added to or removed from the
                    // collection.
                    this._orders = new EntityCollection<Order>(this, "Orders", this.FilterOrders, this.AttachOrders, this.DetachOrders);
                }
                return this._orders;
            }
        }

        [DataMember()]
        [StringLength(24)]
        public string Phone
        {
            get
            {
                return this._phone;
            }
            set
            {
                if (this._phone != value)
                {
                    this.RaiseDataMemberChanging("Phone");
                    this.ValidateProperty("Phone", value);
                    this._phone = value;
                    this.RaiseDataMemberChanged("Phone");
                }
            }
        }

        [DataMember()]
        [StringLength(10)]
        public string PostalCode
        {
            get
            {
                return this._postalCode;
            }
            set
            {
                if (this._postalCode != value)
                {
                    this.RaiseDataMemberChanging("PostalCode");
                    this.ValidateProperty("PostalCode", value);
                    this._postalCode = value;
                    this.RaiseDataMemberChanged("PostalCode");
                }
            }
        }

        [DataMember()]
        [StringLength(15)]
        public string Region
        {
            get
            {
                return this._region;
            }
            set
            {
                if (this._region != value)
                {
                    this.RaiseDataMemberChanging("Region");
                    this.ValidateProperty("Region", value);
                    this._region = value;
                    this.RaiseDataMemberChanged("Region");
                }
            }
        }

        private void AttachOrders(Order entity)
        {
            // Setting the order's Customer also copies this customer's key into the order's
            // CustomerID.
            entity.Customer = this;
        }

        private void DetachOrders(Order entity)
        {
            // Clearing the order's Customer also sets the order's CustomerID to null.
            entity.Customer = null;
        }

        private bool FilterOrders(Order entity)
        {
            // Ordinal, case-sensitive comparison: an order with CustomerID "ABCDE" matches only a
            // customer keyed "ABCDE", and two null keys also match.
            return (entity.CustomerID == this.CustomerID);
        }

        /// <summary>
        /// Computes a value from the key fields that uniquely identifies this entity instance.
        /// </summary>
        public override object GetIdentity()
        {
            // Returns the key string itself, which is null for a customer whose key has not been
            // set.
            return this._customerID;
        }
    }
}
