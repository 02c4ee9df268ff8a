/*
 * Holds a copy of a checklist made for a project: ids, number, source checklist and template
 * references, date, status, finish details and signing fields. Every setter goes through
 * SetProperty, and the date setters first pass the value through DateTimeToLocal. BecameDirty is
 * the single place that decides whether an instance differs from an earlier snapshot of itself. It
 * compares all fourteen fields and asks OtherwiseBecameDirty only when none of them differ.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedChecklistCopy : Veldatix.Base.App.Model.BaseClasses.ModelBase
    {
        private System.Nullable<System.Guid> _systemId;
        public System.Nullable<System.Guid> SystemId { get { return _systemId; } set { SetProperty(ref _systemId, value, nameof(SystemId)); } }
        private System.Nullable<System.Guid> _projectId;
        public System.Nullable<System.Guid> ProjectId { get { return _projectId; } set { SetProperty(ref _projectId, value, nameof(ProjectId)); } }
        private string _no;
        public string No { get { return _no; } set { SetProperty(ref _no, value, nameof(No)); } }
        private string _checklistCode;
        public string ChecklistCode { get { return _checklistCode; } set { SetProperty(ref _checklistCode, value, nameof(ChecklistCode)); } }
        private string _checklistTemplateCode;
        public string ChecklistTemplateCode { get { return _checklistTemplateCode; } set { SetProperty(ref _checklistTemplateCode, value, nameof(ChecklistTemplateCode)); } }
        private int _checklistTemplateVersion;
        public int ChecklistTemplateVersion { get { return _checklistTemplateVersion; } set { SetProperty(ref _checklistTemplateVersion, value, nameof(ChecklistTemplateVersion)); } }
        private string _description;
        public string Description { get { return _description; } set { SetProperty(ref _description, value, nameof(Description)); } }
        private System.DateTime _date;
        /// <summary>
        /// The value stored is whatever DateTimeToLocal returns, not the raw value assigned. The
        /// getter and BecameDirty only ever see that stored result, so a snapshot must be set
        /// through the same setter to compare cleanly.
        /// </summary>
        public System.DateTime Date { get { return _date; } set { SetProperty(ref _date, DateTimeToLocal(value), nameof(Date)); } }
        private Veldatix.Torvalix.Shared.Model.Enums.ChecklistCopyStatusType _status;
        public Veldatix.Torvalix.Shared.Model.Enums.ChecklistCopyStatusType Status { get { return _status; } set { SetProperty(ref _status, value, nameof(Status)); } }
        private System.Nullable<System.DateTime> _finishedOn;
        /// <summary>
        /// Nullable, so an unfinished copy can keep null here; null against null counts as
        /// unchanged, and null against any date counts as changed.
        /// </summary>
        public System.Nullable<System.DateTime> FinishedOn { get { return _finishedOn; } set { SetProperty(ref _finishedOn, DateTimeToLocal(value), nameof(FinishedOn)); } }
        private string _finishedBy;
        public string FinishedBy { get { return _finishedBy; } set { SetProperty(ref _finishedBy, value, nameof(FinishedBy)); } }
        private bool _signatureMandatory;
        public bool SignatureMandatory { get { return _signatureMandatory; } set { SetProperty(ref _signatureMandatory, value, nameof(SignatureMandatory)); } }
        private string _signer;
        public string Signer { get { return _signer; } set { SetProperty(ref _signer, value, nameof(Signer)); } }
        private string _emailSigner;
        public string EmailSigner { get { return _emailSigner; } set { SetProperty(ref _emailSigner, value, nameof(EmailSigner)); } }

        /// <summary>
        /// The original must be castable to GeneratedChecklistCopy for CastOrThrow to succeed. The
        /// result is true as soon as any single field differs, and it never reports which field
        /// that was.
        /// </summary>
        public override bool BecameDirty(Veldatix.Base.App.Model.BaseClasses.ModelBase original)
        {
            var castedOriginal = CastOrThrow<GeneratedChecklistCopy>(original);

            // Evaluation stops at the first difference. For example, if only Status differs, the
            // comparisons after it and OtherwiseBecameDirty are skipped. DateTime equality
            // compares ticks only, so two dates with the same ticks but a different Kind count as
            // equal.
            return SystemId != castedOriginal.SystemId
                || ProjectId != castedOriginal.ProjectId
                || No != castedOriginal.No
                || ChecklistCode != castedOriginal.ChecklistCode
                || ChecklistTemplateCode != castedOriginal.ChecklistTemplateCode
                || ChecklistTemplateVersion != castedOriginal.ChecklistTemplateVersion
                || Description != castedOriginal.Description
                || Date != castedOriginal.Date
                || Status != castedOriginal.Status
                || FinishedOn != castedOriginal.FinishedOn
                || FinishedBy != castedOriginal.FinishedBy
                || SignatureMandatory != castedOriginal.SignatureMandatory
                || Signer != castedOriginal.Signer
                || EmailSigner != castedOriginal.EmailSigner
                || OtherwiseBecameDirty(castedOriginal);
        }

    }
}
