/*
 * Fetches one page of risk category report details for the current profile and language, and saves
 * bookmarks to the shared Categories SaveBookmark endpoint. GetRisk returns an empty RiskDetails
 * on a non-success status and rethrows exceptions. SaveBookmark returns false for a failed status,
 * an exception or a non-boolean body.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ZenveRia.Model;
using Newtonsoft.Json;

namespace ZenveRia.Services
{

    public class RiskService
    {
        readonly HttpClient httpClient;

        public RiskService()
        {
            httpClient = OurHTTPClient.HttpClientInstance();
        }

        public async Task<RiskDetails> GetRisk(int page)
        {
            RiskDetails riskDetails = new RiskDetails();
            try
            {
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                // page follows the UniqId, e.g. page 3 requests
                // GetRiskCategoryReportDetails_new/{UniqId}/3/en-US; GlobalClass.CurrentProfile
                // must be set.
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}/Categories/GetRiskCategoryReportDetails_new/{GlobalClass.CurrentProfile.UniqId}/{page}/{Language}");
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    // On success the deserialized object replaces the empty default, and it may be
                    // null if the body is JSON null.
                    riskDetails = JsonConvert.DeserializeObject<RiskDetails>(responseString);
                }

                return riskDetails;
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
                    // Returns true only if the 2xx body parses as the boolean true.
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
                // Network and parse errors end here as false.
                return false;
            }
        }
    }
}
