/*
 * Loads the summary for the current profile in the stored language and saves bookmarks.
 * GetSummaryDetails returns an empty Summary when the status is not a success and rethrows
 * exceptions. SaveBookmark posts to the shared Categories SaveBookmark endpoint and returns false
 * on any failure.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ZenveRia.Model;
using Newtonsoft.Json;

namespace ZenveRia.Services
{

    public class SummaryService
    {
        readonly HttpClient httpClient;

        public SummaryService()
        {
            httpClient = OurHTTPClient.HttpClientInstance();
        }

        public async Task<Summary> GetSummaryDetails()
        {
            // Default returned on a non-success status; a JSON null body on success returns null
            // instead.
            Summary summary = new Summary();
            try
            {
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                // Requires GlobalClass.CurrentProfile, since its UniqId is part of the path before
                // the language.
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}/Summary/GetSummary_new/{GlobalClass.CurrentProfile.UniqId}/{Language}");
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    summary = JsonConvert.DeserializeObject<Summary>(responseString);
                }

                return summary;
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<bool> SaveBookmark(Bookmark bookmark)
        {
            try
            {
                HttpContent content = new StringContent(JsonConvert.SerializeObject(bookmark), Encoding.UTF8, "application/json");
                var prefix = @"";
                string myURL = $@"{GlobalClass.IPServer}" + prefix + "/Categories/SaveBookmark";
                HttpResponseMessage responseMessage = await httpClient.PostAsync(myURL, content);
                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseContent = await responseMessage.Content.ReadAsStringAsync();
                    // The body must parse as a boolean; the server's value, not just the 2xx
                    // status, decides the result.
                    bool isSuccessful = JsonConvert.DeserializeObject<bool>(responseContent);

                    return isSuccessful;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Exceptions are not rethrown here.
                return false;
            }
        }
    }
}
