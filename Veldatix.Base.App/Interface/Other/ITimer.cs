using System;

namespace Veldatix.Base.App.Interface.Other
{
    /// <summary>
    /// Timer with a settable callback and interval, an enabled flag, and start and stop.
    /// </summary>
    public interface ITimer
    {
        Action CallBack { get; set; }
        bool IsEnabled { get; }
        double Interval { get; set; }
        void Start();
        void Stop();
    }
}
