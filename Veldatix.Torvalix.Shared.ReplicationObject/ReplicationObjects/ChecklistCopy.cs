/*
 * Carries a checklist copy's header: template reference and version, status, completion details
 * and signing requirements, tied to a project by ProjectId.
 */
using System;
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.Shared.ReplicationObject.Enums;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class ChecklistCopy
{
    public Guid? SystemId { get; set; }
    public Guid? ProjectId { get; set; }
    public String No { get; set; }
    public String ChecklistCode { get; set; }
    public String ChecklistTemplateCode { get; set; }
    public Int32 ChecklistTemplateVersion { get; set; }
    public String Description { get; set; }
    public DateTime Date { get; set; }
    /// <summary>
    /// Defaults to 0, which is neither Open (2) nor Finished (7), unless set.
    /// </summary>
    public ChecklistCopyStatusType Status { get; set; }
    /// <summary>
    /// Nullable, unlike Date, so a copy without completion data carries null here.
    /// </summary>
    public DateTime? FinishedOn { get; set; }
    public String FinishedBy { get; set; }
    public Boolean SignatureMandatory { get; set; }
    public String Signer { get; set; }
    public String EmailSigner { get; set; }
    public ModificationStatus ModificationStatus { get; set; }
    public DateTime LastModified { get; set; }
}
