/*
 * Carries an issue's header: description, status, deadline, type, responsible person, creator and
 * solution text, tied to a project.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.Shared.ReplicationObject.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;
public class Issue
{
    public ModificationStatus ModificationStatus { get; set; }
    public DateTime LastModified { get; set; }
    public Guid? SystemId { get; set; }
    public Guid? ProjectId { get; set; }
    public String No { get; set; }
    public String Description { get; set; }
    /// <summary>
    /// Defaults to 0, which is not one of the defined states 2, 7 and 17.
    /// </summary>
    public IssueStatusType Status { get; set; }
    /// <summary>
    /// Non-nullable, so every issue carries a deadline, DateTime.MinValue if unset.
    /// </summary>
    public DateTime SolutionDeadline { get; set; }
    public String IssueType { get; set; }
    public String ResponsiblePerson { get; set; }
    public DateTime CreatedOn { get; set; }
    public String CreatedBy { get; set; }
    public String CreatedByName { get; set; }
    public String DetailedDescription { get; set; }
    public String Solution { get; set; }
}
