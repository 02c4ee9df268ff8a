/*
 * Stores a named event, its data and an optional exception as an Eventlog row in SQLite storage,
 * stamped with local time.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Models;
using Newtonsoft.Json;

namespace Veldatix.Base.App.Service.Loggers
{
    public class LocalEventLogger : ILocalEventLogger
    {
        private readonly ISqliteEventlogStorage _storage;

        public LocalEventLogger(ISqliteEventlogStorage storage)
        {
            _storage = storage;
        }

        public void LogLocalEvent(string name, object data, Exception e = null)
        {
            var entry = new Eventlog
            {
                Name = name, LastModified = DateTime.Now, Exception = e != null ? e.ToString() : null
            };
            // Null becomes "null", and primitives and strings use their text, so 42 becomes "42".
            // Other values are JSON-serialized; if that throws, the type name and ToString are
            // stored.
            if (data == null) entry.Data = "null";
            else if (data.GetType().IsPrimitive || data is string) entry.Data = $"{data}";
            else
                try
                {
                    entry.Data = JsonConvert.SerializeObject(data);
                }
                catch
                {
                    entry.Data = $"Could not serialize {data.GetType().Name}: {data}";
                }

            _storage.Insert(entry);
        }
    }
}
