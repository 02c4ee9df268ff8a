/*
 * Plain payload class holding one double Value, carried by the ShowProgress event.
 */
namespace Veldatix.Torvalix.App.Interface.Messages
{
    public class ProgressInfo
    {
        public double Value { get; set; }
    }
}
