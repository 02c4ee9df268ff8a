/*
 * Groups a get order with its line composites; the list starts null.
 */
using System.Collections.Generic;

namespace Veldatix.Torvalix.Shared.ReplicationObject.ReplicationObjects;
public class GetOrderComposite
{
    public GetOrder GetOrder { get; set; }
    public IList<GetOrderLineComposite> GetOrderLines { get; set; }
}
