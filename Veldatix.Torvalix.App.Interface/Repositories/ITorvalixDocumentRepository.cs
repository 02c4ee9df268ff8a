/*
 * Document repository contract for this app, taking all its members from IDocumentRepository.
 */
using Veldatix.Base.App.Interface.Repositories;

namespace Veldatix.Torvalix.App.Interface.Repositories
{
    public interface ITorvalixDocumentRepository : IDocumentRepository
    {
    }
}
