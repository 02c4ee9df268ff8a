/*
 * Bit flags; All sets every bit, so it includes SlimTelemetry.
 */
using System;

namespace Veldatix.Base.Shared.Model.Services
{
    [Flags]
    public enum AdditionalInformationFlags
    {
        SlimTelemetry = 1,
        All = ~0
    }
}
