/*
 * Serves lifestyle data: a top-menu Summary, the lifestyle reports of a category, one paged
 * lifestyle detail view, and saving a lifestyle choice. Every read puts the current profile's
 * UniqId and the stored language into the URL. Each read returns its freshly created empty model
 * when the status is not a success and rethrows exceptions. SaveLifeStyle instead folds every
 * failure into false.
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

    public class LifeStyleService
    {
        readonly HttpClient httpClient;

        public LifeStyleService()
        {
            httpClient = OurHTTPClient.HttpClientInstance();
        }

        public async Task<Summary> GetTopMenuCategory()
        {
           // Default result when the server answers with a non-success status.
           Summary summary = new Summary();
            try
            {
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                // This endpoint lives under Categories but is read into the Summary model, the
                // same type SummaryService returns.
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}/Categories/GetTopMenuCategory/{GlobalClass.CurrentProfile.UniqId}/{Language}");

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

        public async Task<List<CategoryReportDetails>> GetLifeStyleReports(int Category_Id)
        {
            List<CategoryReportDetails> categoryReportDetails = new List<CategoryReportDetails>();
            try
            {
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                // Same result type as CategoryReportDetailsService.GetCategoryReportDetails, but
                // fetched from the Reports lifestyle endpoint.
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}/Reports/GetLifeStyleReports_new/{Category_Id}/{GlobalClass.CurrentProfile.UniqId}/{Language}");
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

        public async Task<LifeStyleDetails> GetLifeStyle(int page, string type, int Report_Id)
        {
            LifeStyleDetails lifeStyleDetails = new LifeStyleDetails();
            try
            {
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                // The path order differs from the argument order: profile, page, type, report id,
                // language. E.g. GetLifeStyle(1, t, 9) requests
                // LifeStyleDetails/{UniqId}/1/t/9/en-US.
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}/Reports/LifeStyleDetails/{GlobalClass.CurrentProfile.UniqId}/{page}/{type}/{Report_Id}/{Language}");
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    // A JSON null body turns into a null result even though the status was a
                    // success.
                    lifeStyleDetails = JsonConvert.DeserializeObject<LifeStyleDetails>(responseString);
                }

                return lifeStyleDetails;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<bool> SaveLifeStyle(LifeStyle lifeStyle)
        {
            try
            {
                HttpContent content = new StringContent(JsonConvert.SerializeObject(lifeStyle), Encoding.UTF8, "application/json");
                var prefix = @"";
                // Same endpoint as DNAHealthReportService.SaveLifeStyle.
                string myURL = $@"{GlobalClass.IPServer}" + prefix + "/Reports/SaveLifeStyle";
                HttpResponseMessage responseMessage = await httpClient.PostAsync(myURL, content);
                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseContent = await responseMessage.Content.ReadAsStringAsync();
                    // The server's boolean reply is the result. A body that is not a boolean
                    // throws, and the catch returns false.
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
                // Exceptions are swallowed here, unlike in the reads above.
                return false;
            }
        }
    }
}
