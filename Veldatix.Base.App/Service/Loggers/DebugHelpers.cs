/*
 * Runs an action or async task. If it throws, it breaks into an attached debugger in DEBUG builds,
 * then rethrows the same exception with its stack intact.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Veldatix.Base.App.Service.Loggers
{
	public static class DebugHelpers
	{
		public static async Task BreakOnException(Func<Task> task)
		{
			try
			{
				await task();
			}
			catch (Exception)
			{
				breakIfDebug();
				throw;
			}
		}

		public static void BreakOnException(Action action)
		{
			try
			{
				action();
			}
			catch (Exception)
			{
				breakIfDebug();
				throw;
			}
		}

		/// <summary>
		/// Conditional("DEBUG") removes calls to this method from non-DEBUG builds entirely.
		/// </summary>
		[Conditional("DEBUG")]
		static void breakIfDebug()
		{
			if (Debugger.IsAttached) // https://stackoverflow.com/a/1754638
				Debugger.Break(); // https://stackoverflow.com/a/12294419
		}
	}
}
