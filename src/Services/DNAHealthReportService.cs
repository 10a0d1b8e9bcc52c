/*
 * Supplies DNA health report data: one report, a paged set of recommendations for it, and two
 * writes for bookmarks and lifestyle choices. Both reads build their URL from the report id, the
 * current profile's UniqId and the stored language. They start from an empty DNAHealthReport,
 * return it unchanged on a non-success status, and rethrow exceptions. Both writes POST JSON and
 * collapse a failed status, a thrown exception or a body that is not a JSON boolean into false.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ZenveRia.Model;
using Newtonsoft.Json;

namespace ZenveRia.Services
{

    public class DNAHealthReportService
    {
        readonly HttpClient httpClient;

        public DNAHealthReportService()
        {
            httpClient = OurHTTPClient.HttpClientInstance();
        }

        public async Task<DNAHealthReport> GetDNAHealthReport(int Report_Id)
        {
            // Returned unchanged if the status is not a success.
            DNAHealthReport dNAHealthReport = new DNAHealthReport();
            try
            {
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}/Reports/GetDNAHealthReport_new/{Report_Id}/{GlobalClass.CurrentProfile.UniqId}/{Language}");
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    dNAHealthReport = JsonConvert.DeserializeObject<DNAHealthReport>(responseString);
                }

                return dNAHealthReport;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<DNAHealthReport> GetRecommendations(int reportId, int page, string type)
        {
            DNAHealthReport dNAHealthReport = new DNAHealthReport();
            try
            {
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                // page and type are inserted unescaped between the profile id and the language,
                // e.g. report 12, page 2 gives GetRecommendation_new/12/{UniqId}/2/{type}/en-US.
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}/Reports/GetRecommendation_new/{reportId}/{GlobalClass.CurrentProfile.UniqId}/{page}/{type}/{Language}");
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    // Recommendations come back in the same DNAHealthReport shape as the full
                    // report, so callers read them from that model.
                    dNAHealthReport = JsonConvert.DeserializeObject<DNAHealthReport>(responseString);
                }

                return dNAHealthReport;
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
                // Bookmarks go to the Categories SaveBookmark endpoint, the same URL used by the
                // other services' SaveBookmark.
                HttpContent content = new StringContent(JsonConvert.SerializeObject(bookmark), Encoding.UTF8, "application/json");
                var prefix = @"";
                string myURL = $@"{GlobalClass.IPServer}" + prefix + "/Categories/SaveBookmark";
                HttpResponseMessage responseMessage = await httpClient.PostAsync(myURL, content);
                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseContent = await responseMessage.Content.ReadAsStringAsync();
                    // A 2xx status alone is not success. The body's boolean decides, and a
                    // non-boolean body throws into the catch.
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
                return false;
            }
        }

        public async Task<bool> SaveLifeStyle(LifeStyle lifeStyle)
        {
            try
            {
                HttpContent content = new StringContent(JsonConvert.SerializeObject(lifeStyle), Encoding.UTF8, "application/json");
                var prefix = @"";
                // Posts to the Reports SaveLifeStyle endpoint, the same one LifeStyleService uses,
                // with identical failure handling.
                string myURL = $@"{GlobalClass.IPServer}" + prefix + "/Reports/SaveLifeStyle";
                HttpResponseMessage responseMessage = await httpClient.PostAsync(myURL, content);
                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseContent = await responseMessage.Content.ReadAsStringAsync();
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
                // Any exception, including a network failure, is reported as false rather than
                // rethrown.
                return false;
            }
        }
    }
}
