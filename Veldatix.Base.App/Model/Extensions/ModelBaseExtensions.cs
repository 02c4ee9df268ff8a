/*
 * Helpers over ModelBase. ToIdxArray collects Idx values. ClearUpdatedProperties empties the
 * change dictionary and returns the same instance for chaining. IsTrackableEntity checks whether T
 * derives from TrackableModelBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Base.App.Model.Extensions
{
    public static class ModelBaseExtensions
    {
        public static int[] ToIdxArray<T>(this IEnumerable<T> enumerable) where T : ModelBase
        {
            return enumerable.Select(
                    item =>
                    {
                        // ToArray runs the lazy Select at once, so any null Idx throws
                        // ArgumentException before an array is returned.
                        if (item.Idx is null)
                        {
                            throw new ArgumentException("Idx was empty");
                        }

                        return item.Idx.Value;
                    })
                .ToArray();
        }

        public static T ClearUpdatedProperties<T>(T modelBase) where T : ModelBase, new()
        {
            modelBase.ClearUpdatedProperties();
            return modelBase;
        }

        public static bool IsTrackableEntity<T>() where T : ModelBase, new()
        {
            return typeof(TrackableModelBase).IsAssignableFrom(typeof(T));
        }
    }
}
