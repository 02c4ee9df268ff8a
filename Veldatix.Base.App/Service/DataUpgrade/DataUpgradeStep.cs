/*
 * Base for a single upgrade step that runs at most once per target version. TryExecute checks the
 * upgrade log repository, runs the subclass's Execute, and only then writes a log entry keyed by
 * the step's Id and ToVersion. If Execute throws, no entry is written, so the step stays eligible.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Model.Enums;
using Veldatix.Base.App.Model.Models;

namespace Veldatix.Base.App.Service.DataUpgrade
{
    public abstract class DataUpgradeStep : IDataUpgradeStep
    {
        private readonly IDataUpgradeLogItemRepository _dataUpgradeLogItemRepository;

        protected DataUpgradeStep(IDataUpgradeLogItemRepository dataUpgradeLogItemRepository)
        {
            _dataUpgradeLogItemRepository = dataUpgradeLogItemRepository;
            // Id defaults to the concrete type's name, so two step classes need different names
            // unless a subclass assigns Id itself.
            Id = GetType().Name;
        }
        
        public bool IsBaseAppUpgradeStep { get; private set; }
        public virtual int MinimumVersion => 1;
        public abstract int ToVersion { get; }
        public string Id { get; protected set; }

        public void TryExecute()
        {
            if (!CanExecute())
            {
                return;
            }

            Execute();
            insertDataUpgradeLogItem();
        }

        public virtual bool CanExecute()
        {
            // Skips the step when a log entry with this Id has a ToVersion at least as high as
            // this one. For example, an entry at 39 blocks a step with ToVersion 39 but not one
            // with ToVersion 54.
            return !_dataUpgradeLogItemRepository.Exists(e => e.Id == Id && e.ToVersion >= ToVersion);
        }

        public void SetIsBaseAppUpgradeStep(bool isBaseAppUpgradeStep)
        {
            IsBaseAppUpgradeStep = isBaseAppUpgradeStep;
        }

        protected abstract void Execute();

        private void insertDataUpgradeLogItem()
        {
            _dataUpgradeLogItemRepository.Insert(new DataUpgradeLogItem { Id = Id, ToVersion = ToVersion }, InsertOptions.None);
        }
    }
}
