/*
 * Maps checklist copy status names onto the backend values 2 and 7.
 */
namespace Veldatix.Torvalix.Shared.Model.Enums
{
    public enum ChecklistCopyStatusType
    {
        Open = 2,
        Finished = 7,
        Active = Open,
        Stoppet = Open,
        Godkendt = Finished,
        DONE = Finished
    }
}
