/*
 * Creates every table of the data model in a new SQLite file, then stores a project with a
 * house-model plot filter and reads it back by its number. It checks that the filter survives the
 * round trip and that the unset block filter reads as empty. It also checks that a LinkedTo of
 * type Project resolves to a project with the same id.
 */
using Veldatix.Base.Shared.Model.Enums;
using Veldatix.Torvalix.App.Model;
using Veldatix.Torvalix.App.Model.Models;
using Xunit;

namespace Veldatix.Torvalix.App.Tests
{
    public class TorvalixModelTests
    {
        [Fact]
        public void EveryTableOfTheDataModelIsCreatedAndAProjectKeepsItsPlotFilter()
        {
            var storage = TestStorage.Create(new AppModel());
            storage.InitializeStorage();

            var houseModel = Guid.NewGuid();
            var project = new Project { SystemId = Guid.NewGuid(), No = "P1" };
            project.SetPlotFilterHouseModels(new List<Guid> { houseModel });
            storage.Insert(project);

            var stored = storage.Get<Project>(x => x.No == "P1");
            // The read filter is compared as a list of nullable Guids.
            Assert.Equal(new List<Guid?> { houseModel }, stored.GetPlotFilterHouseModels());
            Assert.Empty(stored.GetPlotFilterBlockNos());
            // The cast throws if the LinkedTo does not resolve to a Project.
            Assert.Equal(project.SystemId, ((Project)new LinkedTo(LinkedToType.Project, project.SystemId).ToISystemId()).SystemId);
        }
    }
}
