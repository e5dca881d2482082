// Small working replacement of the WCF RIA Services client (System.ServiceModel.DomainServices.Client): queries over plain HTTP and JSON.
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using System.Text.Json;
using System.Windows;
using System.Windows.Threading;

namespace System.ServiceModel.DomainServices.Client
{
    public abstract class Entity : INotifyPropertyChanged
    {
        // The container of the context that loaded this entity; null while the entity is new.
        internal EntityContainer EntityContainer;

        public event PropertyChangedEventHandler PropertyChanged;

        public abstract object GetIdentity();

        protected void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        // This client keeps no original values (nothing is submitted), so there is nothing to record.
        protected void RaiseDataMemberChanging(string propertyName)
        {
        }

        protected void RaiseDataMemberChanged(string propertyName) => RaisePropertyChanged(propertyName);

        // Runs the property's validation attributes before it changes. Editable(false) refuses any change once the
        // entity is loaded; AllowInitialValue lets a new entity set it.
        protected void ValidateProperty(string propertyName, object value)
        {
            EditableAttribute editable = GetType().GetProperty(propertyName).GetCustomAttribute<EditableAttribute>();
            if (editable != null && !editable.AllowEdit && (EntityContainer != null || !editable.AllowInitialValue))
            {
                throw new InvalidOperationException($"The {propertyName} member of {GetType().Name} can't be changed.");
            }
            Validator.ValidateProperty(value, new ValidationContext(this) { MemberName = propertyName });
        }
    }

    public sealed class EntityRef<TEntity> where TEntity : Entity
    {
        private readonly Entity parent;
        private readonly Func<TEntity, bool> filter;
        private TEntity entity;
        private bool assigned;

        public EntityRef(Entity parent, string memberName, Func<TEntity, bool> filter)
        {
            this.parent = parent;
            this.filter = filter;
            // A change of the association's own key members drops an assigned entity: the filter decides again.
            IEnumerable<string> keys = parent.GetType().GetProperty(memberName).GetCustomAttribute<AssociationAttribute>().ThisKeyMembers;
            parent.PropertyChanged += (sender, e) => assigned &= !keys.Contains(e.PropertyName);
        }

        // The assigned entity, else the first one loaded into the parent's context that passes the filter.
        public TEntity Entity
        {
            get => assigned ? entity : parent.EntityContainer?.GetEntitySet<TEntity>().FirstOrDefault(filter);
            set
            {
                entity = value;
                assigned = true;
            }
        }
    }

    public sealed class EntityCollection<TEntity> : IEnumerable<TEntity> where TEntity : Entity
    {
        private readonly Entity parent;
        private readonly Func<TEntity, bool> filter;
        private readonly Action<TEntity> attach;
        private readonly Action<TEntity> detach;
        private readonly List<TEntity> added = new();

        public EntityCollection(Entity parent, string memberName, Func<TEntity, bool> filter, Action<TEntity> attach, Action<TEntity> detach)
        {
            this.parent = parent;
            this.filter = filter;
            this.attach = attach;
            this.detach = detach;
        }

        public void Add(TEntity entity)
        {
            if (!this.Contains(entity))
            {
                added.Add(entity);
                attach(entity);
            }
        }

        public void Remove(TEntity entity)
        {
            if (this.Contains(entity))
            {
                added.Remove(entity);
                detach(entity);
            }
        }

        // The entities that pass the filter, of those added here and those loaded into the parent's context.
        public IEnumerator<TEntity> GetEnumerator() =>
            added.Concat(parent.EntityContainer?.GetEntitySet<TEntity>() ?? Enumerable.Empty<TEntity>()).Where(filter).Distinct().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class EntitySet<TEntity> : IEnumerable<TEntity> where TEntity : Entity
    {
        private readonly EntityContainer container;
        private readonly List<TEntity> entities = new();

        internal EntitySet(EntityContainer container)
        {
            this.container = container;
        }

        // A loaded entity whose identity is already here gives way to the one kept; a new one joins the context.
        internal TEntity Merge(TEntity entity)
        {
            TEntity kept = entities.FirstOrDefault(e => Equals(e.GetIdentity(), entity.GetIdentity()));
            if (kept != null)
            {
                return kept;
            }
            entity.EntityContainer = container;
            entities.Add(entity);
            return entity;
        }

        public IEnumerator<TEntity> GetEnumerator() => entities.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [Flags]
    public enum EntitySetOperations
    {
        None = 0,
        Add = 1,
        Edit = 2,
        Remove = 4,
        All = Add | Edit | Remove,
    }

    public abstract class EntityContainer
    {
        private readonly Dictionary<Type, object> sets = new();

        protected void CreateEntitySet<TEntity>(EntitySetOperations supportedOperations) where TEntity : Entity =>
            sets[typeof(TEntity)] = new EntitySet<TEntity>(this);

        public EntitySet<TEntity> GetEntitySet<TEntity>() where TEntity : Entity =>
            sets.TryGetValue(typeof(TEntity), out object set) ? (EntitySet<TEntity>)set
                : throw new InvalidOperationException($"This EntityContainer has no EntitySet of {typeof(TEntity).Name}.");
    }

    public sealed class EntityQuery<TEntity> where TEntity : Entity
    {
        internal EntityQuery(string queryName, int? takeCount)
        {
            QueryName = queryName;
            TakeCount = takeCount;
        }

        internal string QueryName { get; }
        internal int? TakeCount { get; }

        // Composed onto the query, so the service applies it.
        public EntityQuery<TEntity> Take(int count) => new(QueryName, count);
    }

    public sealed class LoadOperation<TEntity> where TEntity : Entity
    {
        internal readonly List<TEntity> LoadedEntities = new();

        // Empty until the load completes; then the entities as kept in the context.
        public IEnumerable<TEntity> Entities => LoadedEntities;
    }

    public abstract class DomainContext
    {
        private readonly DomainClient domainClient;
        private EntityContainer entityContainer;

        protected DomainContext(DomainClient domainClient)
        {
            this.domainClient = domainClient;
        }

        public EntityContainer EntityContainer => entityContainer ??= CreateEntityContainer();

        protected abstract EntityContainer CreateEntityContainer();

        // The method must be one of this context's; the queries here take no parameters to validate.
        protected void ValidateMethod(string methodName, IDictionary<string, object> parameters)
        {
            if (GetType().GetMethod(methodName) == null)
            {
                throw new MissingMethodException(GetType().Name, methodName);
            }
        }

        protected EntityQuery<TEntity> CreateQuery<TEntity>(string queryName, IDictionary<string, object> parameters, bool hasSideEffects, bool isComposable)
            where TEntity : Entity => new(queryName, null);

        // Returns at once; the request runs off the UI thread and its completion, queued on the dispatcher, merges the
        // entities into the context's set. Nobody takes the error of a failed load, so its completion throws it.
        public LoadOperation<TEntity> Load<TEntity>(EntityQuery<TEntity> query) where TEntity : Entity
        {
            var operation = new LoadOperation<TEntity>();
            Dispatcher dispatcher = Deployment.Current.Dispatcher;
            dispatcher.BeginOutstanding();
            domainClient.Query<TEntity>(query.QueryName, query.TakeCount).ContinueWith(request => dispatcher.EndOutstanding(() =>
            {
                if (request.IsFaulted)
                {
                    Exception error = request.Exception.InnerException;
                    throw new InvalidOperationException($"Load operation failed for query '{query.QueryName}'. {error.Message}", error);
                }
                operation.LoadedEntities.AddRange(request.Result.Select(EntityContainer.GetEntitySet<TEntity>().Merge));
            }));
            return operation;
        }
    }

    public abstract class DomainClient
    {
        internal abstract Task<List<TEntity>> Query<TEntity>(string queryName, int? takeCount) where TEntity : Entity;
    }

    // GET <service>/<QueryName>[?$take=N]; the service answers with the entities' data members as JSON.
    public sealed class WebDomainClient<TContract> : DomainClient where TContract : class
    {
        private static readonly HttpClient Http = new();

        public WebDomainClient(Uri serviceUri)
        {
            ServiceUri = serviceUri;
        }

        public Uri ServiceUri { get; }

        internal override async Task<List<TEntity>> Query<TEntity>(string queryName, int? takeCount)
        {
            // A relative address resolves against the application's source, as in the browser.
            Uri service = ServiceUri.IsAbsoluteUri ? ServiceUri : new Uri(Application.Current.Host.Source, ServiceUri);
            string json = await Http.GetStringAsync($"{service}/{queryName}{(takeCount == null ? "" : "?$take=" + takeCount)}");
            return JsonSerializer.Deserialize<List<TEntity>>(json);
        }
    }

    // Named by the service contract only.
    public sealed class QueryResult<T>
    {
    }

    public sealed class ChangeSetEntry
    {
    }

    public sealed class DomainServiceFault
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RoundtripOriginalAttribute : Attribute
    {
    }
}

namespace System.ServiceModel.DomainServices.Client.ApplicationServices
{
    // The application-wide context: the one the application creates is Current.
    public abstract class WebContextBase
    {
        protected WebContextBase()
        {
            Current = this;
        }

        public static WebContextBase Current { get; private set; }
    }
}

namespace System.ServiceModel.Web
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class WebGetAttribute : Attribute
    {
    }
}
