/*
 * A page that reuses SignaturePage unchanged and adds no behavior of its own.
 */
namespace Veldatix.Torvalix.App.Views
{
    public class DeliverySignaturePage : SignaturePage
    {
        public DeliverySignaturePage()
        {
        }
    }
}
