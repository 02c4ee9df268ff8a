/*
 * Android application class with a large heap; the JNI-handle constructor lets the runtime create
 * it from Java.
 */
using System;

using Android.App;
using Android.Runtime;
using Veldatix.Base.App.Droid;

namespace Veldatix.Torvalix.App.Droid
{
    [Application(LargeHeap = true)]
    public class MainApplication : BaseApplication
	{
		public MainApplication(IntPtr handle, JniHandleOwnership transer)
		  : base(handle, transer)
		{
		}
	}
}
