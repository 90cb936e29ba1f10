// Stand-in for the RIA Services client: entities, their sets, queries and loads over HTTP.
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Data;

namespace System.Windows.Ria
{
    [DataContract]
    public abstract class Entity : INotifyPropertyChanging, INotifyPropertyChanged
    {
        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        public abstract object GetIdentity();

        /// <summary>Throws ValidationException when the value breaks the property's DataAnnotations attributes.</summary>
        protected void ValidateProperty(string propertyName, object value)
        {
            Validator.ValidateProperty(value, new ValidationContext(this) { MemberName = propertyName });
        }

        /// <summary>
        /// This only raises the event in this stub. RIA Services' Entity also records the change,
        /// so the entity becomes Modified and can be submitted later.
        /// </summary>
        protected void RaiseDataMemberChanging(string propertyName)
        {
            this.PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
        }

        protected void RaiseDataMemberChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    [Flags]
    public enum EntitySetOperations
    {
        None = 0,
        Add = 1,
        Edit = 2,
        Remove = 4,
        All = Add | Edit | Remove
    }

    /// <summary>Keeps its entities by identity: a loaded entity whose identity is already here is not added again.</summary>
    public abstract class EntitySet : IEnumerable
    {
        protected readonly OrderedDictionary<object, Entity> entities = new OrderedDictionary<object, Entity>();

        public void Clear()
        {
            this.entities.Clear();
        }

        internal List<Entity> Merge(IEnumerable<Entity> loaded)
        {
            return loaded.Select(entity => this.entities.TryAdd(entity.GetIdentity(), entity) ? entity : this.entities[entity.GetIdentity()]).ToList();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.entities.Values.GetEnumerator();
        }
    }

    public sealed class EntitySet<TEntity> : EntitySet, IEnumerable<TEntity> where TEntity : Entity
    {
        public IEnumerator<TEntity> GetEnumerator()
        {
            return this.entities.Values.Cast<TEntity>().GetEnumerator();
        }
    }

    public abstract class EntityContainer
    {
        private readonly Dictionary<Type, EntitySet> entitySets = new Dictionary<Type, EntitySet>();

        public EntitySet<TEntity> GetEntitySet<TEntity>() where TEntity : Entity
        {
            return (EntitySet<TEntity>)this.GetEntitySet(typeof(TEntity));
        }

        internal EntitySet GetEntitySet(Type entityType)
        {
            return this.entitySets[entityType];
        }

        /// <summary>
        /// The supported operations are ignored in this stub, so a set accepts any operation. In
        /// RIA Services a set throws when an entity is added, edited or removed against its
        /// declared operations.
        /// </summary>
        protected void CreateEntitySet<TEntity>(EntitySetOperations supportedOperations) where TEntity : Entity
        {
            this.entitySets.Add(typeof(TEntity), new EntitySet<TEntity>());
        }
    }

    /// <summary>Names the server's query method and its parameters; FilterDescriptors are applied on the server.</summary>
    public abstract class EntityQuery
    {
        internal EntityQuery(string queryName, IDictionary<string, object> parameters, Type entityType)
        {
            this.QueryName = queryName;
            this.Parameters = parameters ?? new Dictionary<string, object>();
            this.EntityType = entityType;
        }

        internal string QueryName { get; }

        internal IDictionary<string, object> Parameters { get; }

        internal Type EntityType { get; }

        internal List<FilterDescriptor> FilterDescriptors { get; } = new List<FilterDescriptor>();
    }

    public sealed class EntityQuery<TEntity> : EntityQuery where TEntity : Entity
    {
        internal EntityQuery(string queryName, IDictionary<string, object> parameters) : base(queryName, parameters, typeof(TEntity))
        {
        }
    }

    public class LoadOperation
    {
        public event EventHandler Completed;

        public Exception Error { get; internal set; }

        public IEnumerable<Entity> Entities { get; internal set; }

        internal void OnCompleted()
        {
            this.Completed?.Invoke(this, EventArgs.Empty);
        }
    }

    public sealed class LoadOperation<TEntity> : LoadOperation where TEntity : Entity
    {
    }

    public abstract class DomainClient
    {
        /// <summary>Runs the query on the server and returns its entities.</summary>
        public abstract Entity[] Query(EntityQuery query);
    }

    public abstract class DomainContext
    {
        private readonly DomainClient domainClient;
        private EntityContainer entityContainer;

        protected DomainContext(DomainClient domainClient)
        {
            this.domainClient = domainClient;
        }

        public EntityContainer EntityContainer
        {
            get
            {
                return this.entityContainer ??= this.CreateEntityContainer();
            }
        }

        protected abstract EntityContainer CreateEntityContainer();

        /// <summary>Checks each parameter of the named method against its validation attributes.</summary>
        protected void ValidateMethod(string methodName, IDictionary<string, object> parameters)
        {
            foreach (ParameterInfo parameter in this.GetType().GetMethod(methodName).GetParameters())
            {
                Validator.ValidateValue(parameters[parameter.Name], new ValidationContext(this) { MemberName = parameter.Name }, parameter.GetCustomAttributes<ValidationAttribute>());
            }
        }

        /// <summary>
        /// hasSideEffects and isComposable are ignored in this stub, so every query goes out as a
        /// plain GET that can carry filters. In RIA Services these flags choose the HTTP verb and
        /// decide whether the query can be composed further.
        /// </summary>
        protected EntityQuery<TEntity> CreateQuery<TEntity>(string queryName, IDictionary<string, object> parameters, bool hasSideEffects, bool isComposable) where TEntity : Entity
        {
            return new EntityQuery<TEntity>(queryName, parameters);
        }

        public LoadOperation<TEntity> Load<TEntity>(EntityQuery<TEntity> query) where TEntity : Entity
        {
            return (LoadOperation<TEntity>)this.Load(query, new LoadOperation<TEntity>());
        }

        /// <summary>
        /// Sends the query now; a queued action then merges the result into its entity set and raises Completed,
        /// so that a handler attached after Load returns still runs. A failed load raises Completed with Error
        /// set, then throws that error on the UI thread.
        /// </summary>
        internal LoadOperation Load(EntityQuery query, LoadOperation operation)
        {
            Entity[] loaded = null;
            try
            {
                // The request is sent synchronously here, blocking the calling thread until the
                // answer arrives. RIA Services' client sends it asynchronously and completes the
                // operation later on the UI thread.
                loaded = this.domainClient.Query(query);
            }
            catch (Exception ex)
            {
                operation.Error = ex;
            }

            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (operation.Error == null)
                {
                    operation.Entities = this.EntityContainer.GetEntitySet(query.EntityType).Merge(loaded);
                }

                operation.OnCompleted();
                if (operation.Error != null)
                {
                    throw operation.Error;
                }
            });
            return operation;
        }
    }

    /// <summary>The context of the session; its constructor makes it Current.</summary>
    public class WebContextBase
    {
        public WebContextBase()
        {
            Current = this;
        }

        public static WebContextBase Current { get; private set; }
    }
}

namespace System.Windows.Ria.Services
{
    /// <summary>
    /// Sends a query as GET {service}/{QueryName}?{parameter}={value}&amp;$filter={PropertyPath} {Operator} {Value}
    /// and reads the answer as the DataContractSerializer XML of an array of the query's entity type.
    /// </summary>
    public class WebDomainClient<TContract> : DomainClient where TContract : class
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly Uri serviceUri;

        public WebDomainClient(Uri serviceUri)
        {
            this.serviceUri = serviceUri;
        }

        public override Entity[] Query(EntityQuery query)
        {
            StringBuilder address = new StringBuilder(new Uri(Application.Current.Host.Source, this.serviceUri) + "/" + query.QueryName + "?");
            foreach (KeyValuePair<string, object> parameter in query.Parameters)
            {
                address.Append(Uri.EscapeDataString(parameter.Key) + "=" + Uri.EscapeDataString(Text(parameter.Value)) + "&");
            }

            foreach (FilterDescriptor filter in query.FilterDescriptors)
            {
                address.Append("$filter=" + Uri.EscapeDataString(filter.PropertyPath + " " + filter.Operator + " " + Text(filter.Value.Value)) + "&");
            }

            using HttpResponseMessage response = Client.Send(new HttpRequestMessage(HttpMethod.Get, address.ToString()));
            using Stream body = response.Content.ReadAsStream();
            if (!response.IsSuccessStatusCode)
            {
                throw new InvalidOperationException(new StreamReader(body).ReadToEnd());
            }

            return (Entity[])new DataContractSerializer(query.EntityType.MakeArrayType()).ReadObject(body);
        }

        private static string Text(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public sealed class QueryResult<T>
    {
    }

    public sealed class DomainServiceFault
    {
    }

    public sealed class ChangeSetEntry
    {
    }
}

namespace System.Windows.Data
{
    /// <summary>A filter of a DomainDataSource, applied on the server.</summary>
    public class FilterDescriptor
    {
        public string PropertyPath { get; set; }

        public FilterOperator Operator { get; set; }

        public Parameter Value { get; set; }
    }

    public class Parameter
    {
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
        IsContainedIn
    }
}
