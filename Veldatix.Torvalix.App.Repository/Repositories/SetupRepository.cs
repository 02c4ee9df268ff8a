/*
 * Reads the setup record as a single row through Get.
 */
using System.Linq;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class SetupRepository : GeneratedSetupRepository, ISetupRepository
    {
        public SetupRepository(ISqliteStorage storage) : base(storage)
        {
        }

        public Setup Get()
        {
            // Takes the first stored row. If there is none, it returns a new unsaved Setup instead
            // of null.
            return FindAll().FirstOrDefault() ?? new Setup();
        }
    }
}
