/*
 * Bit flags for startup issues that combine with |; for example, MustLogin | MustAskLink equals
 * 12.
 */
using System;

namespace Veldatix.Base.App.Interface.Enums
{
    [Flags]
    public enum StartupIssue
    {
        None = 0,
        CannotChangeLogin = 1 << 0,
        CannotChangeProxy = 1 << 1,
        MustLogin = 1 << 2,
        MustAskLink = 1 << 3
    }
}
