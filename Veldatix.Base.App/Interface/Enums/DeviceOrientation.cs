/*
 * Device orientations, with Undefined first so that it is the default value.
 */
namespace Veldatix.Base.App.Interface.Enums
{
    public enum DeviceOrientation
    {
        Undefined,
        Landscape,
        Portrait
    }
}
