/*
 * Defines an issue type by code, description and the code of a checklist, all plain strings. It
 * detects changes by comparing the three against a snapshot in order before deferring to
 * OtherwiseBecameDirty.
 */
using Veldatix.Base.App.Model.BaseClasses;

namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedIssueType : ModelBase
    {
        #region Public Properties

        private string _code;
        public string Code
        {
            get { return _code; }
            set { SetProperty(ref _code, value); }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        private string _checklistCode;
        public string ChecklistCode
        {
            get { return _checklistCode; }
            set { SetProperty(ref _checklistCode, value); }
        }

        #endregion

        public override bool BecameDirty(ModelBase original)
        {
            var cast = CastOrThrow<GeneratedIssueType>(original);
            if (Code != cast.Code) return true;
            if (Description != cast.Description) return true;
            // Null and an empty ChecklistCode are not equal under string !=, so switching between
            // them reads as a change.
            if (ChecklistCode != cast.ChecklistCode) return true;

            return OtherwiseBecameDirty(cast);
        }
    }


}
