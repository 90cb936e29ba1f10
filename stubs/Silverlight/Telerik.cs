// Stand-in for Telerik's RadGridView and its filtering types; nothing is drawn. The host's side plays the person's gestures.
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Windows;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class RadGridView : FrameworkElement
    {
        private readonly Dictionary<GridViewColumn, FilterDescriptor> filters = new Dictionary<GridViewColumn, FilterDescriptor>();
        private List<GridViewColumn> columns;

        public IEnumerable ItemsSource { get; set; }

        public event EventHandler<GridViewFilteringEventArgs> Filtering;

        public event EventHandler<GridViewDistinctValuesLoadingEventArgs> DistinctValuesLoading;

        /// <summary>The item type's public properties, made once the first item is there.</summary>
        public IReadOnlyList<GridViewColumn> Columns
        {
            get
            {
                if (this.columns == null && this.ItemsSource?.Cast<object>().FirstOrDefault() is object first)
                {
                    this.columns = first.GetType().GetProperties().Select(property => new GridViewColumn { UniqueName = property.Name }).ToList();
                }

                return this.columns ?? new List<GridViewColumn>();
            }
        }

        /// <summary>The host's side: the person sets a column's filter, replacing the one it has.</summary>
        public void SetFilter(string columnName, FilterOperator filterOperator, object value)
        {
            this.ChangeFilter(this.Column(columnName), new FilterDescriptor(columnName, filterOperator, value));
        }

        /// <summary>The host's side: the person clears a column's filter.</summary>
        public void ClearFilter(string columnName)
        {
            this.ChangeFilter(this.Column(columnName), null);
        }

        /// <summary>The host's side: the person opens a column's filter popup; it shows the list returned.</summary>
        public IEnumerable OpenFilterPopup(string columnName)
        {
            GridViewDistinctValuesLoadingEventArgs e = new GridViewDistinctValuesLoadingEventArgs { Column = this.Column(columnName) };
            this.DistinctValuesLoading?.Invoke(this, e);
            return e.ItemsSource;
        }

        /// <summary>The host's side: the person edits a cell; a rejected value's message is returned as the cell's error.</summary>
        public string EditCell(object item, string columnName, string text)
        {
            try
            {
                item.GetType().GetProperty(this.Column(columnName).UniqueName).SetValue(item, text);
                return null;
            }
            catch (TargetInvocationException ex) when (ex.InnerException is ValidationException)
            {
                return ex.InnerException.Message;
            }
        }

        private GridViewColumn Column(string columnName)
        {
            return this.Columns.First(column => column.UniqueName == columnName);
        }

        private void ChangeFilter(GridViewColumn column, FilterDescriptor added)
        {
            // The descriptor raised as Added before comes back as Removed; the grid keeps the filter only once Filtering has run.
            List<FilterDescriptor> removed = this.filters.TryGetValue(column, out FilterDescriptor current) ? [current] : [];
            this.Filtering?.Invoke(this, new GridViewFilteringEventArgs(added == null ? [] : [added], removed));
            this.filters.Remove(column);
            if (added != null)
            {
                this.filters[column] = added;
            }
        }
    }

    public class GridViewColumn
    {
        public string UniqueName { get; set; }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewFilteringEventArgs : EventArgs
    {
        public GridViewFilteringEventArgs(IEnumerable<FilterDescriptor> added, IEnumerable<FilterDescriptor> removed)
        {
            this.Added = added;
            this.Removed = removed;
        }

        public IEnumerable<FilterDescriptor> Added { get; }

        public IEnumerable<FilterDescriptor> Removed { get; }
    }

    public class GridViewDistinctValuesLoadingEventArgs : EventArgs
    {
        public GridViewColumn Column { get; set; }

        public IEnumerable ItemsSource { get; set; }
    }
}

namespace Telerik.Windows.Data
{
    public class FilterDescriptor
    {
        public FilterDescriptor(string member, FilterOperator filterOperator, object value)
        {
            this.Member = member;
            this.Operator = filterOperator;
            this.Value = value;
        }

        public string Member { get; set; }

        public FilterOperator Operator { get; set; }

        public object Value { get; set; }
    }

    public enum FilterOperator
    {
        IsLessThan,
        IsLessThanOrEqualTo,
        IsEqualTo,
        IsNotEqualTo,
        IsGreaterThanOrEqualTo,
        IsGreaterThan,
        StartsWith,
        EndsWith,
        Contains,
        DoesNotContain,
        IsContainedIn,
        IsNotContainedIn
    }

    public class RadObservableCollection<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                this.Items.Add(item);
            }

            this.OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
