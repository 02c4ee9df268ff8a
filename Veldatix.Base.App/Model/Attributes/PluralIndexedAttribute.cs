/*
 * Variant of the sqlite-net IndexedAttribute that can be applied several times to one property, so
 * one column can join several named indexes.
 */
using System;
using SQLite;

namespace Veldatix.Base.App.Model.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public sealed class PluralIndexedAttribute : IndexedAttribute
    {
        public PluralIndexedAttribute() {}

        public PluralIndexedAttribute(string name, int order) : base(name, order) {}
    }
}
