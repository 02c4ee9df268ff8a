/*
 * Base for persisted, bindable models, built on Prism's BindableBase. It holds a nullable primary
 * key Idx, the flags IsDirty and ModificationStatus, and a LastModified time that is always stored
 * as local time. Properties is a lazily created dictionary of changed values that is ignored by
 * both SQLite and JSON. Subclasses fill it, ClearUpdatedProperties empties it, and HasChanges
 * reports whether it holds anything. BecameDirty and OtherwiseBecameDirty are hooks that
 * subclasses override to compare against an original entity. GetSerializedPublicKey and Format
 * turn key fields into a single string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Base.Shared.Model.Services;
using Newtonsoft.Json;
using Prism.Mvvm;
using SQLite;

namespace Veldatix.Base.App.Model.BaseClasses
{
    public abstract class ModelBase : BindableBase
    {
        [PrimaryKey, Indexed]
        public int? Idx { get; set; }

        private DateTime _lastModified;
        private bool _isDirty;
        private ModificationStatus _modificationStatus;

        /// <summary>
        /// Stays null until Properties is first read, so untouched entities allocate no dictionary.
        /// </summary>
        [JsonIgnore] private Dictionary<string, object> _properties;

        //do not save this property in SQLite
        [Ignore, JsonIgnore]
        public Dictionary<string, object> Properties => _properties ?? (_properties = new Dictionary<string, object>());

        [JsonIgnore]
        public bool HasChanges => _properties?.Count > 0;

        public bool IsDirty
        {
            get => _isDirty;
            set => SetProperty(ref _isDirty, value);
        }

        public DateTime LastModified
        {
            // Setting normalises the value to local time before storing it, so LastModified never
            // stores a Utc kind.
            set => SetProperty(ref _lastModified, DateTimeToLocal(value));
            get => _lastModified;
        }

        public ModificationStatus ModificationStatus
        {
            get => _modificationStatus;
            set => SetProperty(ref _modificationStatus, value);
        }

        /// <summary>
        /// Returns true if <paramref name="original"/> is different from the current entity, meaning that the property
        /// <see cref="IsDirty"/> should be set to true.
        /// </summary>
        public virtual bool BecameDirty(ModelBase original)
        {
            // By default every comparison counts as a change, so entities become dirty unless a
            // subclass overrides this.
            return true;
        }

        /// <summary>
        /// Returns true if <paramref name="original"/> is different from the current entity in any other way than what is checked
        /// in method <see cref="BecameDirty"/>
        /// </summary>
        public virtual bool OtherwiseBecameDirty(ModelBase original)
        {
            return false;
        }
        public override string ToString()
        {
            return GetType().Name;
        }

        public void ClearUpdatedProperties()
        {
            // Does nothing when the dictionary was never created, and does not create it.
            _properties?.Clear();
        }

        public virtual string GetSerializedPublicKey()
        {
            // Idx 5 gives "Idx:5"; a null Idx gives "Idx:". Overrides can add further key fields.
            return Format(
                new Dictionary<string, string>
                {
                    { nameof(Idx), $"{Idx}" }
                });
        }

        protected static string Format(Dictionary<string, string> keyValuePairs)
        {
            // Each entry is rendered as key:value, and the pieces are then joined with ";".
            return keyValuePairs.Select(kv => kv.Key + ":" + kv.Value).Join(";");
        }

        protected static DateTime DateTimeToLocal(DateTime dateTime)
        {
            switch (dateTime.Kind)
            {
                case DateTimeKind.Unspecified:
                    // Keeps the same ticks and only relabels the kind, so an unspecified 10:00
                    // becomes 10:00 local time with no shift; Utc values are shifted by the local
                    // offset.
                    return new DateTime(dateTime.Ticks, DateTimeKind.Local);
                case DateTimeKind.Utc:
                    return dateTime.ToLocalTime();
                default:
                    return dateTime;
            }
        }

        protected static DateTime? DateTimeToLocal(DateTime? dateTime)
        {
            if (!dateTime.HasValue)
            {
                // Null passes through unchanged.
                return dateTime;
            }
            return DateTimeToLocal(dateTime.Value);
        }

        protected T CastOrThrow<T>(ModelBase modelBase) where T : ModelBase
        {
            // The pattern match also fails for null, so a null argument throws
            // InvalidCastException instead of returning null.
            if (!(modelBase is T castedModel))
            {
                throw new InvalidCastException(
                    "Invalid cast: " + GetType().FullName + " could not be casted to " + typeof(T).FullName);
            }
            return castedModel;
        }
    }
}
