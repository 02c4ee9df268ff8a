/*
 * Sets the product header on an HttpClient's default request headers.
 */
using System.Net.Http;

namespace Veldatix.Base.App.Communicator
{
    public static class HttpClientExtensions
    {
        public const string ProductHeader = "x-veldatix-product";

        /// <summary>Names the product on every request the client sends.</summary>
        public static void SetHeaders(this HttpClient httpClient, string productCode)
        {
            // Removing the header first keeps one value when this is called again, whereas Add
            // alone would append a second value.
            httpClient.DefaultRequestHeaders.Remove(ProductHeader);
            httpClient.DefaultRequestHeaders.Add(ProductHeader, productCode);
        }
    }
}
