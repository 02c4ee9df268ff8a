/*
 * Shared comment shape; the write-only ParentId lets each comment type store it in its own parent
 * field.
 */
using System;

namespace Veldatix.Torvalix.App.Model.Models
{
    public interface IComment
    {
        Guid? ParentId { set; }
        string Comment { get; set; }
        DateTime CreationDate { get; set; }
        string CreatedBy { get; set; }
        string CreatedByName { get; set; }
    }
}
