/*
 * Builds a settlement line's five-part navigation key: project number, plot number, the plot's
 * house model code, room code and line number. Each part is looked up through concrete
 * repositories created on first use. The lookups chain from the line to its plot and from the plot
 * to its house model.
 */
using System;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Torvalix.App.Interface.Repositories;
using Veldatix.Torvalix.App.Model.Models;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class SettlementLineRepository : GeneratedSettlementLineRepository, ISettlementLineRepository
    {
        /// <summary>
        /// Each of these repositories is resolved only when GetNavKey first reads Value.
        /// </summary>
        readonly Lazy<ProjectRepository> _projectRepository;
        readonly Lazy<PlotRepository> _plotRepository;
        readonly Lazy<HouseModelRepository> _houseModelRepository;
        readonly Lazy<RoomRepository> _roomRepository;

        public SettlementLineRepository(ISqliteStorage storage, Lazy<ProjectRepository> projectRepository,
            Lazy<PlotRepository> plotRepository, Lazy<HouseModelRepository> houseModelRepository, Lazy<RoomRepository> roomRepository) : base(storage)
        {
            _projectRepository = projectRepository;
            _plotRepository = plotRepository;
            _houseModelRepository = houseModelRepository;
            _roomRepository = roomRepository;
        }

        public object[] GetNavKey(SettlementLine settlementLine)
        {
            // A missing line number, project, plot or house model gives an empty key rather than a
            // partial one.
            if (!settlementLine.LineNo.HasValue)
            {
                return new object[] { };
            }

            if (!_projectRepository.Value.TryGetById(settlementLine.ProjectId, out var project))
            {
                return new object[] { };
            }

            if (!_plotRepository.Value.TryGetById(settlementLine.PlotId, out var plot))
            {
                return new object[] { };
            }

            // The house model is found through the plot's id, not through a field on the
            // settlement line.
            if (!_houseModelRepository.Value.TryGetById(plot.HouseModelId, out var houseModel))
            {
                return new object[] { };
            }

            // The room is optional. A line whose room cannot be found still gets a full key, with
            // an empty room code in that position.
            var roomCode = _roomRepository.Value.TryGetById(settlementLine.RoomId, out var room) ? room.Code : string.Empty;

            return new object[] { project.No, plot.No, houseModel.Code, roomCode, settlementLine.LineNo };
        }
    }
}
