/*
 * Loads the report details of one category for the current profile and language, and posts
 * bookmarks to the same SaveBookmark endpoint the other services use. The list starts empty, so a
 * failed status gives an empty list rather than null. SaveBookmark maps any non-success status,
 * exception or unparsable body to false.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ZenveRia.Model;
using Newtonsoft.Json;

namespace ZenveRia.Services
{

    public class CategoryReportDetailsService
    {
        readonly HttpClient httpClient;

        public CategoryReportDetailsService()
        {
            httpClient = OurHTTPClient.HttpClientInstance();
        }

        public async Task<List<CategoryReportDetails>> GetCategoryReportDetails(int Category_Id)
        {
            // Kept as the result when the status is not a success; e.g. a 404 returns a list with
            // Count 0.
            List<CategoryReportDetails> categoryReportDetails = new List<CategoryReportDetails>();
            try
            {
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                // Category_Id comes first, then the profile's UniqId and the language, e.g.
                // /Categories/GetCategoryReportDetails_new/7/{UniqId}/en-US.
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}/Categories/GetCategoryReportDetails_new/{Category_Id}/{GlobalClass.CurrentProfile.UniqId}/{Language}");
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    categoryReportDetails = JsonConvert.DeserializeObject<List<CategoryReportDetails>>(responseString);
                }

                return categoryReportDetails;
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
                    // Once the status is 2xx, the server's own boolean decides success; a body of
                    // false still yields false.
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
    }
}
