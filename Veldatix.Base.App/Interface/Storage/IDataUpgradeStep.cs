/*
 * Declares an upgrade step with a string id, minimum and target versions, a base-app flag with its
 * setter, and execution checks.
 */
namespace Veldatix.Base.App.Interface.Storage
{
    public interface IDataUpgradeStep
    {
        string Id { get; }

        bool IsBaseAppUpgradeStep { get; }

        int MinimumVersion { get; }

        int ToVersion { get; }

        bool CanExecute();

        void TryExecute();

        void SetIsBaseAppUpgradeStep(bool isBaseAppUpgradeStep);
    }
}
