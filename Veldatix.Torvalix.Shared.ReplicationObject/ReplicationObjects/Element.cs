/*
 * Carries an element's code and description, tied to a project by ProjectId.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class Element
{
    public Guid? SystemId { get; set; }
    public Guid? ProjectId { get; set; }
    public String Code { get; set; }
    public String Description { get; set; }
}
