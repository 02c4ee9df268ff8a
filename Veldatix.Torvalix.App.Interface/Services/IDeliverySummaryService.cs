/*
 * Returns a Xamarin.Forms HtmlWebViewSource for a delivery given by a nullable id.
 */
using System;
using Xamarin.Forms;

namespace Veldatix.Torvalix.App.Interface.Services
{
    public interface IDeliverySummaryService
    {
        HtmlWebViewSource Get(Guid? deliveryId);
    }
}
