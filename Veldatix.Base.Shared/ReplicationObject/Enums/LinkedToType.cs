/*
 * Numbers six link target kinds from 0 to 5.
 */
namespace Veldatix.Base.Shared.ReplicationObject.Enums
{
    public enum LinkedToType
    {
        Work_Plan = 0,
        WPL_Line = 1,
        WPL_Step = 2,
        Time_Entry = 3,
        Issue = 4,
        Document_Usage = 5
    }
}
