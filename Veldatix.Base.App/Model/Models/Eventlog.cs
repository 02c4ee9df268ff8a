/*
 * Stores a named log entry with data and exception text as plain auto-properties, without
 * SetProperty or a BecameDirty override.
 */
using Veldatix.Base.App.Model.BaseClasses;
using SQLite;

namespace Veldatix.Base.App.Model.Models
{
    public class Eventlog : ModelBase
    {
        public string Name { get; set; }
        public string Data { get; set; }
        public string Exception { get; set; }
    }
}
