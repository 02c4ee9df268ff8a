/*
 * A project-scoped group with a code and a description, shaped like ExtensionMainGroup and
 * ExtensionSubGroup.
 */
using System;

namespace Veldatix.Torvalix.Shared.Model.Models
{
    public class ExtensionGroup
    {
        public Nullable<Guid> SystemId;
        public Nullable<Guid> ProjectId;
        public string Code;
        public string Description;
    }
}
