/*
 * Extension helpers for writing picker item factories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Services;

namespace Veldatix.Base.App.ViewModel.PickerBase
{
    public static class PickerItemsFactoryHelper
    {
        public static IEnumerable<TOut> ToPickerItems<TIn, TOut>( this IEnumerable<TIn> items,
                                                                  Func<TIn, TOut> func )
        {
            // The projection is lazy: func runs only when the result is enumerated.
            return items.Select(t => func.Invoke(t));
        }

        /// <summary>
        /// Wraps an already computed sequence in a completed task, to fit asynchronous factory
        /// signatures.
        /// </summary>
        public static async Task<IEnumerable<TOut>> AsTask<TOut>(this IEnumerable<TOut> items)
        {
            var pickerItems = await Task.FromResult(items);
            return pickerItems;
        }

        /// <summary>
        /// Joins the non-empty parts in lowercase with single spaces, e.g. ("A1", "", "Blue Chair")
        /// gives "a1 blue chair".
        /// </summary>
        public static string CreateSearchDescription( this PickerItemsFactory factory,
                                                      params string[] args )
        {
            return string.Join(" ", args.Where(s => !s.IsNullOrEmpty()).Select(s => s.ToLowerInvariant()));
        }
    }
}
