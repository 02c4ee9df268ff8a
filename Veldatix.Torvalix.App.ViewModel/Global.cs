/*
 * Returns the calling member's name, which C# supplies through the CallerMemberName attribute.
 */
using System.Runtime.CompilerServices;

namespace Veldatix.Torvalix.App.ViewModel
{
    internal static class Global
    {
        public static string GetCurrentMethodName([CallerMemberName] string callerMemberName = "")
        {
            return callerMemberName;
        }
    }
}
