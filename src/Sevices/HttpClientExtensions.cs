using System.Net.Http;
using System.Threading.Tasks;

namespace SelsaVel.Sevices
{
    /// <summary>
    /// HttpClient.PatchAsync comes with .NET Core only; the same call for .NET Framework 4.8.
    /// </summary>
    internal static class HttpClientExtensions
    {
        public static Task<HttpResponseMessage> PatchAsync(this HttpClient client, string requestUri, HttpContent content)
        {
            return client.SendAsync(new HttpRequestMessage(new HttpMethod("PATCH"), requestUri) { Content = content });
        }
    }
}
