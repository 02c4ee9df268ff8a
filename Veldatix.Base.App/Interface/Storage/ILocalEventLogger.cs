/*
 * Declares logging a named local event with untyped data and an optional exception defaulting to
 * null.
 */
using System;

namespace Veldatix.Base.App.Interface.Storage
{
    public interface ILocalEventLogger
    {
        void LogLocalEvent(string name, object data, Exception e = null);
    }
}
