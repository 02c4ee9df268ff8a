/*
 * Helpers for log content: a page label from a view model type and caller, extra key/value info
 * kept in an exception's Data, and stack traces without async plumbing lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Veldatix.Base.App.Interface.Other;
using Veldatix.Base.App.Model.Models;
using Veldatix.Base.Shared.Model.Services;
using Xamarin.Essentials;

namespace Veldatix.Base.App.Service.Loggers
{
	public static class LogExtensions
	{
		public static string GetPageName(this IPageAppearanceAware page, [CallerMemberName] string callerName = "")
		{
			// Example: LoginViewModel called from OnAppearing gives "Login OnAppearing"; every
			// "ViewModel" occurrence in the name is removed.
			return page.GetType().Name.Replace("ViewModel","") + (string.IsNullOrEmpty(callerName) ? "" : " "+callerName); // without the viewmodel
		}

		public static void AddAdditionalInfo<T>(this T exception,string k, string v) where T : Exception
			=> AddAdditionalInfo(exception,new Dictionary<string, string>{{k,v}});

		public static void AddAdditionalInfo(this Exception exception,Dictionary<string, string> dict)
		{
			// Merges into an existing "additionalInfo" entry, which is cast to
			// Dictionary<string,string>. The first call stores the caller's dictionary itself, so
			// later merges also change that same object.
			if (exception.Data.Contains("additionalInfo"))
			{
				var additionalInfo = (Dictionary<string, string>) exception.Data["additionalInfo"];
				foreach (var k in dict.Keys)
					additionalInfo.SafeAdd(k, dict[k]);
			}
			else
			{
				exception.Data.Add("additionalInfo", dict);
			}
		}

		public static string MakeStacktraceReadable(string exceptionTrace)
		{
			try
			{
				// Splits on '\n', drops the lines shouldSkipLine flags, and rejoins. Any
				// exception, such as a null trace, returns the input unchanged.
				List<string> split = exceptionTrace.Split('\n').ToList();
				split = split.Where(str => !shouldSkipLine(str.Trim()))
					.ToList();
				var readableTrace = string.Join("\n", split);
				return readableTrace;
			}
			catch
			{
				return exceptionTrace;
			}
		}

		static bool shouldSkipLine(string trimmed)
		{
			return trimmed == "--- End of stack trace from previous location where exception was thrown ---"
			       || trimmed.StartsWith("at System.Runtime.CompilerServices.TaskAwaiter")
			       || trimmed.StartsWith("at System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw")
			       || trimmed.StartsWith("at System.Runtime.CompilerServices.ConfiguredTaskAwaitable");
		}
	}
}
