using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.App.Interface.Repositories
{
    /// <summary>
    /// This class supports building updates for properties in models.
    /// </summary>
    public static class UpdaterBuilder
    {
        /// <summary>
        /// Prepare for updating the properties of elements collection. Identified by its idx.
        /// </summary>
        public static MultiUpdaterBuilder<TEntity> GetUpdater<TEntity>(this IEnumerable<TEntity> entities)
            where TEntity : ModelBase
        {
            // A null collection counts as empty. Every entity must already have an Idx, or
            // Idx.Value throws; duplicates collapse into one.
            return new MultiUpdaterBuilder<TEntity>(entities);
        }

        /// <summary>
        /// Prepare for updating the properties of all entities in target
        /// </summary>
        public static MultiUpdaterBuilder<TEntity> GetUpdater<TEntity>()
            where TEntity : ModelBase
        {
            // This builder has no set of idxs, so the set-wide SetProperty throws; only the
            // per-idx overloads work.
            return new MultiUpdaterBuilder<TEntity>();
        }

        /// <summary>
        /// Prepare for updating the properties of a single elements identified by its idx
        /// </summary>
        public static SingleUpdaterBuilder<TEntity> GetUpdater<TEntity>(TEntity entity)
            where TEntity : ModelBase
        {
            // The entity must already be stored: a null Idx makes Idx.Value throw
            // InvalidOperationException.
            return new SingleUpdaterBuilder<TEntity>(entity);
        }

        /// <summary>
        /// Prepare for updating the property values for a single element defined by idx
        /// </summary>
        public static SingleUpdaterBuilder<TEntity> GetUpdater<TEntity>(int idx)
            where TEntity : ModelBase
        {
            return new SingleUpdaterBuilder<TEntity>(idx);
        }
    }

    public class UpdaterBuilderBase<T> where T : ModelBase
    {
        private readonly bool _isTyped;

        protected UpdaterBuilderBase()
        {
            // UpdateBuilder might be used untyped to save queue data, so we need to be able to handle this case.
            _isTyped = typeof(T) != typeof(object);
        }

        protected string GetPropertyName<TV>(Expression<Func<T, TV>> propertyName)
        {
            if (!_isTyped)
            {
                throw new InvalidOperationException(
                    $"Can not get the property name when using an untyped {nameof(UpdaterBuilderBase<T>)}");
            }

            // The body must be a plain member access such as x => x.Name. Any other body, e.g. a
            // method call or a boxing conversion to object, fails this cast.
            return ((MemberExpression)propertyName.Body).Member.Name;
        }
    }

    public class SingleUpdaterBuilder<TEntity> : UpdaterBuilderBase<TEntity>
        where TEntity : ModelBase
    {
        private readonly MultiUpdaterBuilder<TEntity> _multiUpdater;
        private readonly int _idx;

        internal SingleUpdaterBuilder(int idx)
        {
            _idx = idx;
            // A one-element multi builder, so single and multi updates share one change shape.
            _multiUpdater = new MultiUpdaterBuilder<TEntity>(new[] { _idx });
        }

        internal SingleUpdaterBuilder(TEntity entity)
            : this(entity.Idx.Value) { }

        /// <summary>
        /// Use this function to set values if working with the basic class <see cref="ModelBase"/>
        /// It needs to work with the actual name of the property because of the type binding.
        /// </summary>
        /// <param name="propertyName"> Name of property </param>
        /// <param name="value">Value of the property </param>
        public SingleUpdaterBuilder<TEntity> SetProperty(string propertyName, object value)
        {
            _multiUpdater.SetProperty(_idx, propertyName, value);
            return this;
        }

        /// <summary>
        /// Use this function to set values if working with a generic type <see cref="TEntity"/>
        /// It uses an expression to calculate the property name through the type binding.
        /// </summary>
        /// <param name="property"> and expression containing an instance of TEntity that controls the property of interest </param>
        /// <param name="value">value to set property to</param>
        public SingleUpdaterBuilder<TEntity> SetProperty<TValue>(Expression<Func<TEntity, TValue>> property,
            object value)
        {
            return SetProperty(GetPropertyName(property), value);
        }

        public (int idx, Dictionary<string, object> changedProperties) Build()
        {
            // Never returns null: when nothing was set, the idx comes back with an empty
            // dictionary.
            return (_idx, _multiUpdater.Build().TryGetValue(_idx, out var changed) ? changed : new Dictionary<string, object>());
        }
    }

    public class MultiUpdaterBuilder<TEntity> : UpdaterBuilderBase<TEntity> where TEntity : ModelBase
    {
        private readonly Dictionary<int, Dictionary<string, object>> _all =
            new Dictionary<int, Dictionary<string, object>>();

        private readonly HashSet<int> _idxs;
        private readonly bool _hasSetInput;

        internal MultiUpdaterBuilder(IEnumerable<int> idxs)
            : this(idxs, hasSetInput: true)
        {

        }

        internal MultiUpdaterBuilder(IEnumerable<TEntity> entities)
            : this((entities ?? new Collection<TEntity>()).Select(x => x.Idx.Value),
                hasSetInput: true)
        {
        }

        internal MultiUpdaterBuilder()
            : this(Array.Empty<int>(), hasSetInput: false)
        {
        }

        internal MultiUpdaterBuilder(IEnumerable<int> idxs, bool hasSetInput)
        {
            _idxs = idxs.ToHashSet_();
            _hasSetInput = hasSetInput;
        }

        /// <summary>
        /// Use this function to edit properties by their name.
        /// This will set the property given for all elements given in constructor
        /// </summary>
        /// <param name="propertyName">Name of the property to set</param>
        /// <param name="value">value to set the property to</param>
        /// <returns>this</returns>
        public MultiUpdaterBuilder<TEntity> SetProperty(string propertyName, object value)
        {
            // Without this guard, a builder with no idxs would accept the value and silently
            // change nothing.
            if (!_hasSetInput)
            {
                throw new InvalidOperationException("Cannot set property value to set if no set has been supplied");
            }

            // Each idx gets the same value; setting the same property again overwrites it. An
            // empty set gives no changes and no error.
            foreach (var idx in _idxs)
            {
                SetProperty(idx, propertyName, value);
            }
            return this;
        }

        /// <summary>
        /// Use this function to edit values of a specific id by its property name.
        /// </summary>
        /// <param name="idx">index of the element to be changed</param>
        /// <param name="propertyName">Name of the property to change</param>
        /// <param name="o">value to set the property to</param>
        public MultiUpdaterBuilder<TEntity> SetProperty(int idx, string propertyName, object o)
        {
            // Not limited to the constructor's idxs; any idx gets its own entry. For a given idx
            // and property, the last value wins.
            if (!_all.ContainsKey(idx))
            {
                _all[idx] = new Dictionary<string, object>();
            }

            _all[idx][propertyName] = o;
            return this;
        }

        /// <summary>
        /// <see cref="SetProperty"/>
        /// Use this function to set values if working with a generic type <see cref="TEntity"/>
        /// It uses an expression to calculate the property name through the type binding.
        /// </summary>
        /// <param name="property">and expression containing an instance of TEntity that controls the property of interest</param>
        /// <param name="value">value to set the property to </param>
        public MultiUpdaterBuilder<TEntity> SetProperty<TValue>(Expression<Func<TEntity, TValue>> property, object value)
        {
            return SetProperty(GetPropertyName(property), value);
        }

        public MultiUpdaterBuilder<TEntity> SetProperty<TValue>(int idx, Expression<Func<TEntity, TValue>> property, object value)
        {
            return SetProperty(idx, GetPropertyName(property), value);
        }

        public Dictionary<int, Dictionary<string, object>> Build()
        {
            // Returns the live dictionary, not a copy, so later SetProperty calls also show up in
            // an earlier result. Example: idx 5 with Name set gives {5: {"Name": value}}.
            return _all;
        }
    }
}
