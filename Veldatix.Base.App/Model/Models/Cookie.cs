/*
 * Stores a cookie as name, domain, path and value strings, each stored through SetProperty, with
 * change detection against an earlier copy.
 */
using Veldatix.Base.App.Model.BaseClasses;
using SQLite;

namespace Veldatix.Base.App.Model.Models
{
    public class Cookie : ModelBase
    {
        private string _name;
        private string _domain;
        private string _path;
        private string _value;

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }
        public string Domain
        {
            get { return _domain; }
            set { SetProperty(ref _domain, value); }
        }
        public string Path
        {
            get { return _path; }
            set { SetProperty(ref _path, value); }
        }
        public string Value
        {
            get { return _value; }
            set { SetProperty(ref _value, value); }
        }

        public override bool BecameDirty(ModelBase original)
        {
            var orig = this.CastOrThrow<Cookie>(original);
            // All four parts are compared with case-sensitive string equality, so a domain that
            // changes only in letter case still counts as dirty. When all four match, the base
            // check decides.
            return Name != orig.Name
                   || Domain != orig.Domain
                   || Path != orig.Path
                   || Value != orig.Value
                   || OtherwiseBecameDirty(orig);
        }
    }
}
