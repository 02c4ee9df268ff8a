/*
 * Declares transmission states numbered 0 to 3.
 */
namespace Veldatix.Base.App.Model.Enums
{
    public enum TransmissionStatus
    {
        Open = 0,
        Queued = 1,
        BusySending = 2,
        Sent = 3,
        /// <summary>
        /// An alias sharing Sent's value 3.
        /// </summary>
        Transmitted = Sent,
    }
}
