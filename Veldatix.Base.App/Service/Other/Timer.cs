/*
 * Wraps a System.Threading.Timer whose ticks are passed to the main thread through Prism's device
 * service. Interval is read only when Start runs, so a new interval needs another Start, while
 * CallBack is read on each tick.
 */
using System;
using Veldatix.Base.App.Interface.Other;
using Prism.Services;

namespace Veldatix.Base.App.Service.Other
{
    /// <summary>Calls its callback on the main thread every Interval milliseconds while it is started.</summary>
    public class Timer : ITimer
    {
        private readonly IDeviceService _deviceService;
        private System.Threading.Timer _timer;

        public Timer(IDeviceService deviceService)
        {
            _deviceService = deviceService;
        }

        public Action CallBack { get; set; }

        public bool IsEnabled => _timer != null;

        public double Interval { get; set; }

        public void Start()
        {
            // Stopping first disposes any running timer, so calling Start twice never leaves two
            // timers firing.
            Stop();
            var period = TimeSpan.FromMilliseconds(Interval);
            _timer = new System.Threading.Timer(_ => _deviceService.BeginInvokeOnMainThread(() => CallBack?.Invoke()), null, period, period);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }
}
