/*
 * An entity holding a user's username, name, employee number, and resource and company
 * identifiers, all strings stored through SetProperty. BecameDirty compares the six values against
 * an earlier copy and defers to OtherwiseBecameDirty only when none of them differ.
 */
using Veldatix.Base.App.Model.BaseClasses;
using Veldatix.Base.Shared.Model.Enums;
using SQLite;

namespace Veldatix.Base.App.Model.Models
{
    public class AppUser : ModelBase
    {
        private string _username;
        private string _resourceNo;
        private string _resourceCompany;
        private string _setupCompany;
        private string _name;
        private string _employeeNo;

        public string Username
        {
            get { return _username; }
            set { SetProperty(ref _username, value); }
        }
        public string ResourceNo
        {
            get { return _resourceNo; }
            set { SetProperty(ref _resourceNo, value); }
        }
        public string ResourceCompany
        {
            get { return _resourceCompany; }
            set { SetProperty(ref _resourceCompany, value); }
        }
        public string SetupCompany
        {
            get { return _setupCompany; }
            set { SetProperty(ref _setupCompany, value); }
        }
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
        public string EmployeeNo
        {
            get { return _employeeNo; }
            set { SetProperty(ref _employeeNo, value); }
        }

        public override bool BecameDirty(ModelBase original)
        {
            var orig = this.CastOrThrow<AppUser>(original);
            // String comparison here is ordinal and case-sensitive, so changing Username from
            // "USER1" to "user1" counts as a change.
            return Username != orig.Username
                   || ResourceNo != orig.ResourceNo
                   || ResourceCompany != orig.ResourceCompany
                   || SetupCompany != orig.SetupCompany
                   || Name != orig.Name
                   || EmployeeNo != orig.EmployeeNo
                   || OtherwiseBecameDirty(orig);
        }
    }
}
