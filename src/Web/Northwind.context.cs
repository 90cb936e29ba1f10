namespace SilverlightApplication1.Web
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Linq;
    using System.Windows.Ria;
    using System.Windows.Ria.Services;
    using System.ServiceModel;

    
    // Implementation of the DomainContext partial class.
    public sealed partial class NorthwindDomainContext : DomainContext
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NorthwindDomainContext"/> class.
        /// </summary>
        public NorthwindDomainContext() : 
                this(new WebDomainClient<NorthwindDomainContext.INorthwindDomainServiceContract>(new Uri("SilverlightApplication1-Web-NorthwindDomainService.svc", System.UriKind.Relative)))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NorthwindDomainContext"/> class with the specific service Uri value.
        /// </summary>
        public NorthwindDomainContext(Uri serviceUri) : 
                this(new WebDomainClient<NorthwindDomainContext.INorthwindDomainServiceContract>(serviceUri))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NorthwindDomainContext"/> class with the specific service.
        /// </summary>
        public NorthwindDomainContext(DomainClient domainClient) : 
                base(domainClient)
        {
        }

        #region Entity Containers

        /// <summary>
        /// Gets the Customers EntitySet.
        /// </summary>
        public EntitySet<Customer> Customers
        {
            get
            {
                return this.EntityContainer.GetEntitySet<Customer>();
            }
        }

        /// <summary>
        /// Gets the DistinctValues EntitySet.
        /// </summary>
        public EntitySet<DistinctValue> DistinctValues
        {
            get
            {
                return this.EntityContainer.GetEntitySet<DistinctValue>();
            }
        }

        #endregion Entity Containers

        #region Operations

        /// <summary>
        /// Creates a new <see cref="EntityQuery{T}"/> and retrieves an <see cref="EntityList{T}"/> that represents the results
        /// of invoking the server-side 'GetCustomers' query method.
        /// </summary>
        /// <returns>An <see cref="EntityQuery{T}"/> that can be loaded to invoke the 'GetCustomers' query method.</returns>
        public EntityQuery<Customer> GetCustomersQuery()
        {
            // Takes no parameters, so null is passed for the parameter set.
            this.ValidateMethod("GetCustomersQuery", null);
            // Customer queries carry no side effects and are composable, so the data source can
            // append its filters, sorting and paging to them on the server.
            return base.CreateQuery<Customer>("GetCustomers", null, false, true);
        }

        /// <summary>
        /// Creates a new <see cref="EntityQuery{T}"/> and retrieves an <see cref="EntityList{T}"/> that represents the results
        /// of invoking the server-side 'GetDistinctValues' query method.
        /// </summary>
        /// <param name="propertyName">The value for the propertyName parameter of the query, or null if the default query parameter value should be used.</param>
        /// <returns>An <see cref="EntityQuery{T}"/> that can be loaded to invoke the 'GetDistinctValues' query method.</returns>
        public EntityQuery<DistinctValue> GetDistinctValuesQuery(string propertyName)
        {
            // The parameter name must match the server method's parameter name, because RIA binds
            // query arguments by name.
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // propertyName is the grid column's UniqueName, so the server resolves it as a
            // Customer member name.
            parameters.Add("propertyName", propertyName);
            this.ValidateMethod("GetDistinctValuesQuery", parameters);
            // The same query flags as GetCustomers are used.
            return base.CreateQuery<DistinctValue>("GetDistinctValues", parameters, false, true);
        }

        #endregion Operations

        /// <summary>
        /// Creates the EntityContainer that represents all data access operations
        /// that are supported by this context.
        /// </summary>
        /// <returns>A new <see cref="NorthwindDomainContextEntityContainer"/> instance.</returns>
        protected override EntityContainer CreateEntityContainer()
        {
            // Called by the base class to build the entity sets this context tracks; both sets
            // must be registered here or the Customers and DistinctValues getters cannot find
            // them.
            return new NorthwindDomainContextEntityContainer();
        }

        /// <summary>
        /// The entity container holding the entity sets of this context.
        /// </summary>
        internal sealed class NorthwindDomainContextEntityContainer : EntityContainer
        {
            public NorthwindDomainContextEntityContainer()
            {
                // Customers allow add, edit and remove, which is what SubmitChanges sends back.
                this.CreateEntitySet<Customer>(EntitySetOperations.All);
                // DistinctValue is read-only on the client; any attempt to add, change or delete
                // one is rejected.
                this.CreateEntitySet<DistinctValue>(EntitySetOperations.None);
            }
        }

        /// <summary>
        /// The service contract for the services provided by the
        /// associated <see cref="NorthwindDomainService"/>.
        /// </summary>
        /// <remarks>
        /// NOTE: This interface and it's async methods can be used
        /// to "mock" calls to the <see cref="NorthwindDomainService" />
        /// for testing.  They are not meant to be called directly.
        /// </remarks>
        [ServiceContract()]
        public interface INorthwindDomainServiceContract
        {
            /// <summary>
            /// Begins an asynchronous operation to invoke the 'GetCustomers' query method
            /// defined by the <see cref="NorthwindDomainService"/>.
            /// </summary>
            /// <param name="callback">An optional asynchronous callback to be called when the operation is complete.</param>
            /// <param name="asyncState">A optional user-supplied state object to be returned to the callback.</param>
            /// <returns>An <see cref="IAsyncResult"/> instance representing the in-flight operation.</returns>
            [OperationContract(AsyncPattern=true, Action="http://tempuri.org/NorthwindDomainService/GetCustomers", ReplyAction="http://tempuri.org/NorthwindDomainService/GetCustomersResponse")]
            [FaultContract(typeof(DomainServiceFault), Action="http://tempuri.org/NorthwindDomainService/GetCustomersDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            IAsyncResult BeginGetCustomers(AsyncCallback callback, object asyncState);
    
            /// <summary>
            /// Completes an asynchronous operation to invoke the 'GetCustomers' query method
            /// defined by the <see cref="NorthwindDomainService"/>.
            /// </summary>
            /// <param name="result">The result returned from a complete call to <see cref="BeginGetCustomers"/>.</param>
            /// <returns>An <see cref="QueryResult{Customer}" /> containing the results of the operation.</returns>
            QueryResult<Customer> EndGetCustomers(IAsyncResult result);
    
            /// <summary>
            /// Begins an asynchronous operation to invoke the 'GetDistinctValues' query method
            /// defined by the <see cref="NorthwindDomainService"/>.
            /// </summary>
            /// <param name="propertyName">The value for the propertyName parameter of the query.</param>
            /// <param name="callback">An optional asynchronous callback to be called when the operation is complete.</param>
            /// <param name="asyncState">A optional user-supplied state object to be returned to the callback.</param>
            /// <returns>An <see cref="IAsyncResult"/> instance representing the in-flight operation.</returns>
            [OperationContract(AsyncPattern=true, Action="http://tempuri.org/NorthwindDomainService/GetDistinctValues", ReplyAction="http://tempuri.org/NorthwindDomainService/GetDistinctValuesResponse")]
            [FaultContract(typeof(DomainServiceFault), Action="http://tempuri.org/NorthwindDomainService/GetDistinctValuesDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            IAsyncResult BeginGetDistinctValues(string propertyName, AsyncCallback callback, object asyncState);
    
            /// <summary>
            /// Completes an asynchronous operation to invoke the 'GetDistinctValues' query method
            /// defined by the <see cref="NorthwindDomainService"/>.
            /// </summary>
            /// <param name="result">The result returned from a complete call to <see cref="BeginGetDistinctValues"/>.</param>
            /// <returns>An <see cref="QueryResult{DistinctValue}" /> containing the results of the operation.</returns>
            QueryResult<DistinctValue> EndGetDistinctValues(IAsyncResult result);
    
            /// <summary>
            /// Generated submit operation that carries the client change set for entity sets that
            /// allow edits; only Customers qualify.
            /// </summary>
            [OperationContract(AsyncPattern=true, Action="http://tempuri.org/NorthwindDomainService/SubmitChanges", ReplyAction="http://tempuri.org/NorthwindDomainService/SubmitChangesResponse")]
            [FaultContract(typeof(DomainServiceFault), Action="http://tempuri.org/NorthwindDomainService/SubmitChangesDomainServiceFault", Name="DomainServiceFault", Namespace="DomainServices")]
            IAsyncResult BeginSubmitChanges(IEnumerable<ChangeSetEntry> changeSet, AsyncCallback callback, object asyncState);

            /// <summary>
            /// Returns the change set entries after the server has processed them.
            /// </summary>
            IEnumerable<ChangeSetEntry> EndSubmitChanges(IAsyncResult result);
        }
    }
}
