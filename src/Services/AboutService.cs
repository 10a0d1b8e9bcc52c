/*
 * Fetches the About content for the language saved in preferences and deserializes it into an
 * About model. A non-success status returns an empty About, while network and parse exceptions are
 * rethrown to the caller.
 */
using ZenveRia.Model;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace ZenveRia.Services
{
    public class AboutService
    {
        readonly HttpClient httpClient;

        public AboutService()
        {
            httpClient = OurHTTPClient.HttpClientInstance();
        }

        public async Task<Model.About> GetAbout()
        {
            About about = new About();
            try
            {
                // Falls back to en-US when no language has been stored.
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}" + "/About/" + Language + "");
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    about = JsonConvert.DeserializeObject<About>(responseString);
                }

                return about;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
