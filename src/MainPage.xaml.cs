using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Data;
using SilverlightApplication1.Web;
using Telerik.Windows.Controls.GridView;

namespace SilverlightApplication1
{
    public partial class MainPage : UserControl
    {
        public MainPage()
        {
            InitializeComponent();
        }

        // Filter via the domain data source
        #region DomainDataSource Filtering

        private void AddDomainDataSourceFilterDescriptor(Telerik.Windows.Data.FilterDescriptor descriptor)
        {
            // Each grid descriptor becomes one server-side filter on the domain data source; the
            // value is wrapped in a Parameter because the RIA descriptor takes its value through
            // one.
            var filterDescriptor = new System.Windows.Data.FilterDescriptor()
            {
                PropertyPath = descriptor.Member,
                Value = new System.Windows.Data.Parameter { Value = descriptor.Value },
                Operator = CreateRiaFilterOperator(descriptor.Operator)
            };

            DomainDataSource1.FilterDescriptors.Add(filterDescriptor);
        }
        
        /// <summary>
        /// A grid descriptor is matched back to its RIA descriptor by member, mapped operator and
        /// value together, so two filters on the same column with different operators stay
        /// distinct.
        /// </summary>
        private void RemoveDomainDataSourceFilterDescriptor(Telerik.Windows.Data.FilterDescriptor descriptor)
        {
            // Values are compared with == on object, which is reference equality unless both sides
            // are the same boxed type with overloaded equality; only the first match is removed,
            // so duplicates added twice need two removals.
            var foundDescriptor = DomainDataSource1.FilterDescriptors.Where(d => 
                (d.PropertyPath == descriptor.Member) &&
                (d.Operator == CreateRiaFilterOperator(descriptor.Operator)) &&
                (d.Value.Value == descriptor.Value)).FirstOrDefault();
            
            // A descriptor with no counterpart is ignored rather than treated as an error.
            if (foundDescriptor != null)
            {
                DomainDataSource1.FilterDescriptors.Remove(foundDescriptor);
            }
        }

        /// <summary>
        /// Removals run before additions so that replacing a filter with an identical one leaves it
        /// in place instead of deleting the new copy.
        /// </summary>
        private void RadGridView1_Filtering(object sender, GridViewFilteringEventArgs e)
        {
            // wrap the changes in a DeferLoad scope so that DDS doesn't pull for new data
            // until all of the changes have been made
            using (this.DomainDataSource1.DeferLoad())
            {
                // e.Removed and e.Added may each be empty; the loops then simply do nothing.
                foreach (Telerik.Windows.Data.FilterDescriptor descriptor in e.Removed)
                {
                    this.RemoveDomainDataSourceFilterDescriptor(descriptor);
                }

                foreach (Telerik.Windows.Data.FilterDescriptor descriptor in e.Added)
                {
                    this.AddDomainDataSourceFilterDescriptor(descriptor);
                }
            }
        }

        /// <summary>
        /// Maps by enum member name, ignoring case; a grid operator with no same-named RIA operator
        /// makes Enum.Parse throw an ArgumentException.
        /// </summary>
        private static System.Windows.Data.FilterOperator CreateRiaFilterOperator(Telerik.Windows.Data.FilterOperator filterOperator)
        {
            return (System.Windows.Data.FilterOperator)Enum.Parse(typeof(System.Windows.Data.FilterOperator), filterOperator.ToString(), true);
        }

        #endregion

        // Logic for filter by value functionality
        #region Enum Filtering

        private void RadGridView1_DistinctValuesLoading(object sender, GridViewDistinctValuesLoadingEventArgs e)
        {
            // The list is handed to the grid empty and filled later, so the dropdown opens at once
            // and shows the values when the load completes.
            RadObservableCollection<string> collection = new RadObservableCollection<string>();
            e.ItemsSource = collection;
            // Get the DomainContext from the DataSource
            var context = (NorthwindDomainContext)this.DomainDataSource1.DomainContext;
            // Clear any DistinctValues that are already present
            context.DistinctValues.Clear();
            // Load the values for the column that has been selected
            context.Load<DistinctValue>(context.GetDistinctValuesQuery(e.Column.UniqueName)).Completed += 
                delegate(object s, EventArgs args) 
                {
                    // When the async request is complete, add the distinct values to the collection that
                    // will be bound to the RadGridView
                    collection.AddRange(context.DistinctValues.Select(dv => dv.Value));
                };
        }

        #endregion
    }
}
