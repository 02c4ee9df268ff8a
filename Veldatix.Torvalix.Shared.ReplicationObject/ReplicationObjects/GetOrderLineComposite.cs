/*
 * Wraps one get-order line so it nests inside GetOrderComposite.
 */
namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;
public class GetOrderLineComposite
{
    public GetOrderLine GetOrderLine { get; set; }
}
