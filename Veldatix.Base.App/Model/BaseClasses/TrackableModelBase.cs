/*
 * Model base that records each changed property value into Properties, so HasChanges reflects
 * edits made since the last ClearUpdatedProperties. Because SetProperty is overridden, the
 * inherited IsDirty, LastModified and ModificationStatus are recorded as well. Names marked
 * [Ignore], or not found as public properties, are skipped. Each decision to skip is cached per
 * type and name in one static dictionary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SQLite;

namespace Veldatix.Base.App.Model.BaseClasses
{
    public abstract class TrackableModelBase : ModelBase
    {
        protected override bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            var success = base.SetProperty(ref storage, value, propertyName);
            // The base returns false when the new value equals the stored one, so a set that
            // changes nothing records nothing.
            if (!success)
            {
                return false;
            }

            // By this point the field has already changed, yet a null name records nothing and
            // returns false.
            if (propertyName is null)
            {
                return false;
            }

            if (!shouldIgnoreProperty(propertyName))
            {
                Properties[propertyName] = value;
            }

            return true;
        }

        private static readonly Dictionary<(Type type, string property), bool> _ignoreAttributes
            = new Dictionary<(Type type, string property), bool>();

        private bool shouldIgnoreProperty(string propertyName)
        {
            var type = GetType();
            if (_ignoreAttributes.TryGetValue((type, propertyName), out var ignore))
            {
                return ignore;
            }

            var propertyInfo = type.GetProperty(propertyName);
            // A missing property is treated as ignored, so values set under names with no matching
            // public property are never recorded.
            var ignoreProperty = propertyInfo == null || Attribute.IsDefined(propertyInfo, typeof(IgnoreAttribute));
            _ignoreAttributes[(type, propertyName)] = ignoreProperty;
            return ignoreProperty;
        }
    }
}
