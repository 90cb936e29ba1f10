// Stand-ins for Silverlight's controls, the SDK's DataPager and RIA Services' DomainDataSource.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Ria;
using FilterDescriptor = System.Windows.Data.FilterDescriptor;

namespace System.Windows.Controls
{
    public class UserControl : FrameworkElement
    {
        public UIElement Content { get; set; }
    }

    public class Grid : FrameworkElement
    {
        public string Background { get; set; }

        public List<RowDefinition> RowDefinitions { get; } = new List<RowDefinition>();

        public List<UIElement> Children { get; } = new List<UIElement>();
    }

    public class RowDefinition
    {
        public string Height { get; set; }
    }

    public class DataPager : FrameworkElement
    {
        public IEnumerable Source { get; set; }
    }

    /// <summary>
    /// Loads its DomainContext's query named by QueryName, with every FilterDescriptor applied on the server,
    /// into Data. Load requests are queued and coalesced; DeferLoad holds them until its scope ends.
    /// </summary>
    public class DomainDataSource : FrameworkElement
    {
        private DomainContext domainContext;
        private int deferLevel;
        private bool loadRequested;
        private bool loadQueued;

        public DomainDataSource()
        {
            // Only adding, removing or replacing a descriptor requests a load here; changing a
            // descriptor already in the collection does not. RIA Services' DomainDataSource
            // reloads when a descriptor's value changes.
            this.FilterDescriptors.CollectionChanged += (sender, e) => this.RequestLoad();
        }

        public string QueryName { get; set; }

        public bool AutoLoad { get; set; }

        public DomainContext DomainContext
        {
            get
            {
                return this.domainContext;
            }
            set
            {
                this.domainContext = value;
                this.RequestLoad();
            }
        }

        public ObservableCollection<FilterDescriptor> FilterDescriptors { get; } = new ObservableCollection<FilterDescriptor>();

        public ObservableCollection<Entity> Data { get; } = new ObservableCollection<Entity>();

        public IDisposable DeferLoad()
        {
            this.deferLevel++;
            return new DeferScope(this);
        }

        private void RequestLoad()
        {
            this.loadRequested |= this.AutoLoad;
            this.QueueLoad();
        }

        private void QueueLoad()
        {
            if (this.loadRequested && !this.loadQueued && this.deferLevel == 0)
            {
                this.loadQueued = true;
                Deployment.Current.Dispatcher.BeginInvoke(this.Load);
            }
        }

        /// <summary>
        /// Load is private in this stub, so with AutoLoad false nothing ever loads. RIA Services'
        /// DomainDataSource has a public Load method for that case.
        /// </summary>
        private void Load()
        {
            this.loadRequested = this.loadQueued = false;
            EntityQuery query = (EntityQuery)this.domainContext.GetType().GetMethod(this.QueryName).Invoke(this.domainContext, null);
            query.FilterDescriptors.AddRange(this.FilterDescriptors);
            LoadOperation operation = this.domainContext.Load(query, new LoadOperation());
            operation.Completed += (sender, e) =>
            {
                if (operation.Error == null)
                {
                    this.Data.Clear();
                    foreach (Entity entity in operation.Entities)
                    {
                        this.Data.Add(entity);
                    }
                }
            };
        }

        private sealed class DeferScope(DomainDataSource owner) : IDisposable
        {
            public void Dispose()
            {
                owner.deferLevel--;
                owner.QueueLoad();
            }
        }
    }
}
