/*
 * Replaces a project's stored rooms with those from a project data composite. Existing rooms for
 * the project id are deleted before the null check, so a composite with no room collection leaves
 * the project with no rooms at all. A present collection is inserted in full.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Interface.Replicators;
using Veldatix.Torvalix.App.Model.Models;
using System;
using System.Linq;

namespace Veldatix.Torvalix.App.Replicator.ItemReplicators
{
    public class RoomReplicator : IRoomReplicator
    {
        private readonly IRoomRepository _roomRepository;

        public RoomReplicator(IRoomRepository roomRepository)
        {
            _roomRepository = roomRepository;
        }

        public void FlushRooms(Guid? projectIdRefresh, ProjectDataComposite projectDataComposite)
        {
            var existingRooms = _roomRepository.FindSet(x => x.ProjectId == projectIdRefresh).ToList();
            _roomRepository.DeleteSet(existingRooms);

            if (projectDataComposite.Rooms == null)
                return;

            _roomRepository.InsertSet(projectDataComposite.Rooms);
        }
    }
}
