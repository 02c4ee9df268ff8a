/*
 * Wraps a single application line so it nests inside ApplicationComposite.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;

public class ApplicationLineComposite
{
    public ApplicationLine ApplicationLine { get; set; }
}
