/*
 * Records a data upgrade as a string Id plus the target ToVersion. BecameDirty reports a change
 * when either value differs from the original copy, and otherwise defers to OtherwiseBecameDirty.
 */
using Veldatix.Base.App.Model.BaseClasses;
using SQLite;

namespace Veldatix.Base.App.Model.Models
{
    public class DataUpgradeLogItem : ModelBase
    {
        public string Id { get => _id; set => SetProperty(ref _id, value); }
        public int ToVersion { get => _toVersion; set => SetProperty(ref _toVersion, value); }
        private string _id;
        private int _toVersion;

        public override bool BecameDirty(ModelBase original)
        {
            DataUpgradeLogItem item = CastOrThrow<DataUpgradeLogItem>(original);
            return Id != item.Id || ToVersion != item.ToVersion || OtherwiseBecameDirty(item);
        }
    }
}
