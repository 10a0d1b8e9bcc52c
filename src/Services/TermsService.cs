/*
 * Downloads the terms content for the language stored in preferences and deserializes it into a
 * Terms model, whose Description TermsViewModel renders as HTML. A non-success status returns an
 * empty Terms, and exceptions are rethrown.
 */
using ZenveRia.Model;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace ZenveRia.Services
{
    public class TermsService
    {
        readonly HttpClient httpClient;

        public TermsService()
        {
            httpClient = OurHTTPClient.HttpClientInstance();
        }

        public async Task<Model.Terms> GetTerms()
        {
            Terms terms = new Terms();
            try
            {
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                // The path is just the language, e.g. /Terms/en-US, with no profile id.
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}" + "/Terms/" + Language + "");
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    terms = JsonConvert.DeserializeObject<Terms>(responseString);
                }

                return terms;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
