/*
 * Exposes an entity's TransmissionStatus as a settable property.
 */
using Veldatix.Base.App.Model.Enums;

namespace Veldatix.Base.App.Model.Interfaces
{
    public interface ITransmissionStatus
    {
        TransmissionStatus TransmissionStatus { get; set; }
    }
}
