/*
 * Fluent Intent helpers that add activity flags only when a condition holds, or toggle a single
 * flag, each returning the same intent for chaining.
 */
using Android.Content;

namespace Veldatix.Base.App.Service.Other;

public static class AndroidExtensions {
    public static Intent AddFlagsIf(this Intent intent, bool condition, ActivityFlags flags) {
        if (condition) {
            intent.AddFlags(flags);
        }

        return intent;
    }

    public static Intent FlipFlag(this Intent intent, ActivityFlags flag) {
        // A flag already set is removed and an unset one is added.
        if (intent.Flags.HasFlag(flag)) {
            intent.RemoveFlags(flag);
        } else {
            intent.AddFlags(flag);
        }

        return intent;
    }
}
