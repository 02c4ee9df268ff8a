/*
 * Models an issue with its identifiers, number, status, type, responsible person, deadline,
 * creation data and free text for description and solution. Every setter goes through the base
 * class's SetProperty. The two DateTime setters first pass the value through DateTimeToLocal, so
 * what is stored is that call's result rather than the raw argument. BecameDirty compares all
 * thirteen properties in declaration order and returns true at the first difference, asking
 * OtherwiseBecameDirty only after that.
 */
using System;
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Torvalix.Shared.Model;
using Veldatix.Torvalix.Shared.Model.Enums;

namespace Veldatix.Torvalix.App.Model.Models
{
    public abstract class GeneratedIssue : ModelBase
    {
        #region Public Properties

        private Guid? _systemId;
        public Guid? SystemId
        {
            get { return _systemId; }
            set { SetProperty(ref _systemId, value); }
        }

        private Guid? _projectId;
        public Guid? ProjectId
        {
            get { return _projectId; }
            set { SetProperty(ref _projectId, value); }
        }

        private string _no;
        public string No
        {
            get { return _no; }
            set { SetProperty(ref _no, value); }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        private IssueStatusType _status;
        public IssueStatusType Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value); }
        }

        /// <summary>
        /// The deadline is non-nullable, so an unset value holds default(DateTime), which is
        /// DateTime.MinValue, rather than null. The snapshot comparison treats that as an ordinary
        /// date.
        /// </summary>
        private DateTime _solutionDeadline;
        public DateTime SolutionDeadline
        {
            get { return _solutionDeadline; }
            // Reading SolutionDeadline back returns the converted value. BecameDirty compares two
            // stored values, so both sides have gone through the same conversion.
            set { SetProperty(ref _solutionDeadline, DateTimeToLocal(value)); }
        }

        private string _issueType;
        public string IssueType
        {
            get { return _issueType; }
            set { SetProperty(ref _issueType, value); }
        }

        private string _responsiblePerson;
        public string ResponsiblePerson
        {
            get { return _responsiblePerson; }
            set { SetProperty(ref _responsiblePerson, value); }
        }

        private DateTime _createdOn;
        public DateTime CreatedOn
        {
            get { return _createdOn; }
            set { SetProperty(ref _createdOn, DateTimeToLocal(value)); }
        }

        private string _createdBy;
        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetProperty(ref _createdBy, value); }
        }

        private string _createdByName;
        public string CreatedByName
        {
            get { return _createdByName; }
            set { SetProperty(ref _createdByName, value); }
        }

        private string _detailedDescription;
        public string DetailedDescription
        {
            get { return _detailedDescription; }
            set { SetProperty(ref _detailedDescription, value); }
        }

        private string _solution;
        public string Solution
        {
            get { return _solution; }
            set { SetProperty(ref _solution, value); }
        }

        #endregion

        public override bool BecameDirty(ModelBase original)
        {
            var cast = CastOrThrow<GeneratedIssue>(original);
            if (SystemId != cast.SystemId) return true;
            if (ProjectId != cast.ProjectId) return true;
            // No is a string, so "7" and "07" count as different numbers.
            if (No != cast.No) return true;
            if (Description != cast.Description) return true;
            if (Status != cast.Status) return true;
            // DateTime != compares ticks only and ignores Kind, so two stamps with equal ticks but
            // different Kind count as unchanged.
            if (SolutionDeadline != cast.SolutionDeadline) return true;
            if (IssueType != cast.IssueType) return true;
            if (ResponsiblePerson != cast.ResponsiblePerson) return true;
            if (CreatedOn != cast.CreatedOn) return true;
            if (CreatedBy != cast.CreatedBy) return true;
            if (CreatedByName != cast.CreatedByName) return true;
            if (DetailedDescription != cast.DetailedDescription) return true;
            if (Solution != cast.Solution) return true;

            return OtherwiseBecameDirty(cast);
        }
    }


}
