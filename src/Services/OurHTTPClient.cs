using System.Net.Http;

namespace ZenveRia.Services
{
    /// <summary>
    /// The one HttpClient every service shares.
    /// </summary>
    public static class OurHTTPClient
    {
        static readonly HttpClient httpClient = new HttpClient();

        public static HttpClient HttpClientInstance() => httpClient;
    }
}
