/*
 * Runs a text search for the current profile, with the Reports and Recommendations checkboxes
 * choosing what to include. The reply is deserialized into a SearchItem. A non-success status
 * returns an empty SearchItem, and exceptions are rethrown.
 */
using ZenveRia.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace ZenveRia.Services
{
    public class SearchService
    {
        readonly HttpClient httpClient;

        public SearchService()
        {
            httpClient = OurHTTPClient.HttpClientInstance();
        }

        public async Task<SearchItem> GetSearchResult(string SearchText, List<SearchCheckboxItem> searchCheckboxItems)
        {
            var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
            SearchItem searchItem = new SearchItem();
            try
            {
                // First throws when no checkbox has the exact title Reports or Recommendations, so
                // the list must contain both; that exception is rethrown.
                bool includeReports = searchCheckboxItems.Where(G => G.Title == "Reports").First().IsChecked;
                bool includeRecommendations = searchCheckboxItems.Where(G => G.Title == "Recommendations").First().IsChecked;
                // The booleans print as True or False in the path. The search text is escaped so
                // spaces and slashes stay in one segment, e.g. a b becomes a%20b.
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}/Categories/GetSearchResult_new/{Uri.EscapeDataString(SearchText ?? string.Empty)}/{GlobalClass.CurrentProfile.UniqId}/{includeReports}/{includeRecommendations}/{Language}");
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    searchItem = JsonConvert.DeserializeObject<SearchItem>(responseString);
                }

                return searchItem;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }


}
