/*
 * Holds the editable fields of a checklist: an optional id, code, description and the template
 * code and version it comes from. Each setter routes its backing field by reference, with the
 * property name, through the base class's SetProperty. BecameDirty compares every one of these
 * fields against an original instance and then defers to OtherwiseBecameDirty, so a subclass can
 * add its own checks.
 */
namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedChecklist : Veldatix.Base.App.Model.BaseClasses.ModelBase
    {
        private System.Nullable<System.Guid> _systemId;
        public System.Nullable<System.Guid> SystemId { get { return _systemId; } set { SetProperty(ref _systemId, value, nameof(SystemId)); } }
        private string _code;
        public string Code { get { return _code; } set { SetProperty(ref _code, value, nameof(Code)); } }
        private string _description;
        public string Description { get { return _description; } set { SetProperty(ref _description, value, nameof(Description)); } }
        private string _checklistTemplateCode;
        public string ChecklistTemplateCode { get { return _checklistTemplateCode; } set { SetProperty(ref _checklistTemplateCode, value, nameof(ChecklistTemplateCode)); } }
        private int _checklistTemplateVersion;
        public int ChecklistTemplateVersion { get { return _checklistTemplateVersion; } set { SetProperty(ref _checklistTemplateVersion, value, nameof(ChecklistTemplateVersion)); } }

        /// <summary>
        /// Casts the original with CastOrThrow before comparing, so the original must be a
        /// GeneratedChecklist. Strings compare by value: a Code of "A" against an original "A" is
        /// not a change, but null against "" is.
        /// </summary>
        public override bool BecameDirty(Veldatix.Base.App.Model.BaseClasses.ModelBase original)
        {
            var castedOriginal = CastOrThrow<GeneratedChecklist>(original);

            return SystemId != castedOriginal.SystemId
                || Code != castedOriginal.Code
                || Description != castedOriginal.Description
                || ChecklistTemplateCode != castedOriginal.ChecklistTemplateCode
                || ChecklistTemplateVersion != castedOriginal.ChecklistTemplateVersion
                || OtherwiseBecameDirty(castedOriginal);
        }

    }
}
