/*
 * Reuses the shared DocumentRepository without change, passing in storage, the blob extension
 * factory and the document link repository, and exposes it as ITorvalixDocumentRepository.
 */
using Veldatix.Base.App.Interface.Repositories;
using Veldatix.Base.App.Interface.Storage;
using Veldatix.Base.App.Repository.Repositories;
using Veldatix.Torvalix.App.Interface.Repositories;

namespace Veldatix.Torvalix.App.Repository.Repositories
{
    public class TorvalixDocumentRepository: DocumentRepository, ITorvalixDocumentRepository
    {
        public TorvalixDocumentRepository(ISqliteStorage storage, IBlobExtensionFactory blobExtensionFactory, IDocumentLinkRepository documentLinkRepository) : base(storage, blobExtensionFactory, documentLinkRepository)
        {
        }
    }
}
