/*
 * Defines the client-side Customer and DistinctValue entities, both serialized under the same data
 * contract namespace. Every property setter follows one sequence: skip if the value is unchanged,
 * validate the incoming value, raise the changing notification, store the value in its private
 * field, then raise the changed notification. Each class overrides GetIdentity to return the
 * backing field of its [Key] property: CustomerID for Customer and ID for DistinctValue.
 */
namespace SilverlightApplication1.Web
{
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;
    using System.Windows.Ria;
    
    
    /// <summary>
    /// 'Customer' entity class.
    /// </summary>
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/SilverlightApplication1.Web")]
    public sealed partial class Customer : Entity
    {
        #region Instance fields
        
        /// <summary>
        /// Backing fields for the Customer properties. Assign them only through the setters,
        /// because writing a field directly skips validation and both change notifications.
        /// </summary>
        private string _address;
        private string _city;
        private string _companyName;
        private string _contactName;
        private string _contactTitle;
        private string _country;
        private string _customerID;
        private string _fax;
        private string _phone;
        private string _postalCode;
        private string _region;
        #endregion Instance fields

        /// <summary>
        /// The StringLength value caps the length of text the property accepts. Address allows up
        /// to 60 characters, so a 61-character address is rejected when the setter validates it.
        /// </summary>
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
                // String inequality compares text, not references, so assigning the text already
                // stored does nothing: no validation and no notifications. Assigning null when the
                // field is already null is skipped the same way.
                if ((this._address != value))
                {
                    // Validation comes first, before either notification and before the field is
                    // written, and it is given the proposed value rather than the stored one.
                    this.ValidateProperty("Address", value);
                    // The changing notification is raised while the field still holds the old
                    // value, and the changed notification only after the assignment. Every setter
                    // in both classes keeps this order.
                    this.RaiseDataMemberChanging("Address");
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
                // City accepts at most 15 characters, a quarter of Address's limit. Otherwise it
                // follows the same steps as Address.
                if ((this._city != value))
                {
                    this.ValidateProperty("City", value);
                    this.RaiseDataMemberChanging("City");
                    this._city = value;
                    this.RaiseDataMemberChanged("City");
                }
            }
        }

        [DataMember()]
        [StringLength(40)]
        public string CompanyName
        {
            get
            {
                return this._companyName;
            }
            set
            {
                if ((this._companyName != value))
                {
                    this.ValidateProperty("CompanyName", value);
                    this.RaiseDataMemberChanging("CompanyName");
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
                if ((this._contactName != value))
                {
                    this.ValidateProperty("ContactName", value);
                    this.RaiseDataMemberChanging("ContactName");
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
                if ((this._contactTitle != value))
                {
                    this.ValidateProperty("ContactTitle", value);
                    this.RaiseDataMemberChanging("ContactTitle");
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
                if ((this._country != value))
                {
                    this.ValidateProperty("Country", value);
                    this.RaiseDataMemberChanging("Country");
                    this._country = value;
                    this.RaiseDataMemberChanged("Country");
                }
            }
        }

        /// <summary>
        /// CustomerID is the entity key, limited to five characters. Its backing field is what
        /// GetIdentity returns.
        /// </summary>
        [DataMember()]
        [Key()]
        [StringLength(5)]
        public string CustomerID
        {
            get
            {
                return this._customerID;
            }
            set
            {
                // Changing the key goes through the same comparison, validation and notification
                // steps as every other property.
                if ((this._customerID != value))
                {
                    this.ValidateProperty("CustomerID", value);
                    this.RaiseDataMemberChanging("CustomerID");
                    this._customerID = value;
                    this.RaiseDataMemberChanged("CustomerID");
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
                if ((this._fax != value))
                {
                    this.ValidateProperty("Fax", value);
                    this.RaiseDataMemberChanging("Fax");
                    this._fax = value;
                    this.RaiseDataMemberChanged("Fax");
                }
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
                if ((this._phone != value))
                {
                    this.ValidateProperty("Phone", value);
                    this.RaiseDataMemberChanging("Phone");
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
                if ((this._postalCode != value))
                {
                    this.ValidateProperty("PostalCode", value);
                    this.RaiseDataMemberChanging("PostalCode");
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
                if ((this._region != value))
                {
                    this.ValidateProperty("Region", value);
                    this.RaiseDataMemberChanging("Region");
                    this._region = value;
                    this.RaiseDataMemberChanged("Region");
                }
            }
        }

        /// <summary>
        /// Returns the key for this <see cref="Entity"/>.
        /// </summary>
        /// <returns></returns>
        public override object GetIdentity()
        {
            // Returns the field itself, so a Customer whose CustomerID was never set has a null
            // identity.
            return _customerID;
        }
    }

    /// <summary>
    /// 'DistinctValue' entity class.
    /// </summary>
    [DataContract(Namespace="http://schemas.datacontract.org/2004/07/SilverlightApplication1.Web")]
    public sealed partial class DistinctValue : Entity
    {
        #region Instance fields
        
        /// <summary>
        /// _id is 0 on a new instance until ID is assigned. _value stays null until Value is set.
        /// </summary>
        private int _id;
        private string _value;
        #endregion Instance fields

        /// <summary>
        /// ID is the key of DistinctValue, and its backing field is what GetIdentity returns.
        /// </summary>
        [Key()]
        [DataMember()]
        public int ID
        {
            get
            {
                return this._id;
            }
            set
            {
                // This is an integer comparison, so setting ID to 0 on a new instance matches the
                // default and raises nothing.
                if ((this._id != value))
                {
                    this.ValidateProperty("ID", value);
                    this.RaiseDataMemberChanging("ID");
                    this._id = value;
                    this.RaiseDataMemberChanged("ID");
                }
            }
        }

        /// <summary>
        /// Unlike every string property of Customer, Value carries no StringLength attribute.
        /// </summary>
        [DataMember()]
        public string Value
        {
            get
            {
                return this._value;
            }
            set
            {
                // The comparison is case-sensitive, so changing only letter case, such as "abc" to
                // "ABC", counts as a change and goes through validation and both notifications.
                if ((this._value != value))
                {
                    this.ValidateProperty("Value", value);
                    this.RaiseDataMemberChanging("Value");
                    this._value = value;
                    this.RaiseDataMemberChanged("Value");
                }
            }
        }

        /// <summary>
        /// Gets the key for this <see cref="Entity"/> instance.
        /// </summary>
        /// <returns></returns>
        public override object GetIdentity()
        {
            // The int key is returned boxed as an object. Two DistinctValue instances with the
            // same ID produce identity values that compare equal with Equals.
            return _id;
        }
    }
}
