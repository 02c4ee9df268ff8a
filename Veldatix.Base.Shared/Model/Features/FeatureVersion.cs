/*
 * Pairs a FeatureIdentifier with a Version; lookups match the identifier's string form.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Base.Shared.Model.Features
{
    public class FeatureVersion
    {
        public FeatureIdentifier Id { get; set; }

        public Version Version { get; set; }
    }
}
