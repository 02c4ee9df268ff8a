/*
 * Switchable tracing that publishes values of type T through an event.
 */
using System;

namespace Veldatix.Base.App.Interface.Other
{
    public interface ITracer<T>
    {
        bool Trace { get; set; }
        event EventHandler<T> Tracer;
    }
}
