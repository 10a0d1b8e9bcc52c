/*
 * Requests the categories for a given category id in the preferred language and returns them as a
 * list. A non-success status leaves the empty list in place, and exceptions are rethrown to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using ZenveRia.Model;
using Newtonsoft.Json;

namespace ZenveRia.Services
{

    public class CategoryService
    {
        readonly HttpClient httpClient;

        public CategoryService()
        {
            httpClient = OurHTTPClient.HttpClientInstance();
        }

        public async Task<List<Category>> GetCategory(int categoryId)
        {
            List<Category> categories = new List<Category>();
            try
            {
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                // The path holds no profile id, only the category id and the language, e.g.
                // /Categories/3/en-US.
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}/Categories/{categoryId}/{Language}");
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    categories = JsonConvert.DeserializeObject<List<Category>>(responseString);
                }
                return categories;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
