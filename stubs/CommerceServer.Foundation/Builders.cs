// Stand-in for Commerce Server Foundation's request builders: a query (search criteria and the related
// items to return with each entity), a create and an update, each naming the model it works on.
// OperationService answers them.
namespace CommerceServer.Foundation
{
    using System;
    using System.Collections.Generic;

    public abstract class CommerceBaseBuilder
    {
        public string ModelName { get; set; }

        /// <summary>The model of a create or update (the values to write).</summary>
        internal virtual CommerceEntity ModelEntity
        {
            get { return null; }
        }

        /// <summary>The search of a query or update.</summary>
        internal virtual CommerceSearchCriteria Criteria
        {
            get { return null; }
        }
    }

    /// <summary>Search criteria: the entity whose model name and property values a match must have.</summary>
    public abstract class CommerceSearchCriteria
    {
        public abstract CommerceEntity SearchModel { get; }
    }

    public class CommerceModelSearch<T> : CommerceSearchCriteria
        where T : CommerceEntity, new()
    {
        public CommerceModelSearch()
        {
            Model = new T();
        }

        public T Model { get; private set; }

        public override CommerceEntity SearchModel
        {
            get { return Model; }
        }
    }

    /// <summary>A relationship (property) to return with each entity found, with its own related items.</summary>
    public class CommerceQueryRelatedItem
    {
        public CommerceQueryRelatedItem(string relationshipName, string modelName)
        {
            RelationshipName = relationshipName;
            ModelName = modelName;
            RelatedOperations = new List<CommerceQueryRelatedItem>();
        }

        public string RelationshipName { get; private set; }

        public string ModelName { get; private set; }

        public List<CommerceQueryRelatedItem> RelatedOperations { get; private set; }
    }

    public class CommerceQueryRelatedItem<T> : CommerceQueryRelatedItem
        where T : CommerceEntity
    {
        public CommerceQueryRelatedItem(string relationshipName)
            : this(relationshipName, null)
        {
        }

        public CommerceQueryRelatedItem(string relationshipName, string modelName)
            : base(relationshipName, modelName)
        {
        }
    }

    /// <summary>Base of the queries: what OperationService reads without knowing the type arguments.</summary>
    public abstract class CommerceQueryBase : CommerceBaseBuilder
    {
        protected CommerceQueryBase()
        {
            RelatedOperations = new List<CommerceQueryRelatedItem>();
        }

        public List<CommerceQueryRelatedItem> RelatedOperations { get; private set; }

        public abstract Type EntityType { get; }
    }

    public class CommerceQuery<TEntity, TSearch> : CommerceQueryBase
        where TEntity : CommerceEntity
        where TSearch : CommerceSearchCriteria, new()
    {
        public CommerceQuery()
        {
            SearchCriteria = new TSearch();
        }

        public CommerceQuery(string modelName)
            : this()
        {
            ModelName = modelName;
            SearchCriteria.SearchModel.ModelName = modelName;
        }

        public TSearch SearchCriteria { get; private set; }

        internal override CommerceSearchCriteria Criteria
        {
            get { return SearchCriteria; }
        }

        public override Type EntityType
        {
            get { return typeof(TEntity); }
        }
    }

    public class CommerceCreate<T> : CommerceBaseBuilder
        where T : CommerceEntity, new()
    {
        public CommerceCreate(string modelName)
        {
            ModelName = modelName;
            Model = new T { ModelName = modelName };
        }

        public T Model { get; private set; }

        internal override CommerceEntity ModelEntity
        {
            get { return Model; }
        }
    }

    /// <summary>Base of updates: the entities they touch are those the criteria match.</summary>
    public abstract class CommerceSearchBuilder<T> : CommerceBaseBuilder
        where T : CommerceEntity, new()
    {
        protected CommerceSearchBuilder(string modelName)
        {
            ModelName = modelName;
            SearchCriteria = new CommerceModelSearch<T>();
            SearchCriteria.Model.ModelName = modelName;
        }

        public CommerceModelSearch<T> SearchCriteria { get; private set; }

        internal override CommerceSearchCriteria Criteria
        {
            get { return SearchCriteria; }
        }
    }

    public class CommerceUpdate<T> : CommerceSearchBuilder<T>
        where T : CommerceEntity, new()
    {
        public CommerceUpdate(string modelName)
            : base(modelName)
        {
            Model = new T { ModelName = modelName };
        }

        /// <summary>The property values to set on every match.</summary>
        public T Model { get; private set; }

        internal override CommerceEntity ModelEntity
        {
            get { return Model; }
        }
    }
}
