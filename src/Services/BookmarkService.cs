/*
 * Reads the current profile's bookmarks in the preferred language and saves new bookmarks through
 * the shared HTTP client. The read returns an empty BookmarkDetails on a non-success status and
 * lets exceptions propagate. SaveBookmark instead swallows every failure and reports it as false,
 * so callers learn of errors in two different ways.
 */
using ZenveRia.Model;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ZenveRia.Services
{
    public class BookmarkService
    {
        readonly HttpClient httpClient;

        public BookmarkService()
        {
            httpClient = OurHTTPClient.HttpClientInstance();
        }

        public async Task<Model.BookmarkDetails> BookmarksAsync()
        {
            BookmarkDetails bookmarkDetails = new BookmarkDetails();
            try
            {
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                // The path carries the profile's UniqId and the language, so
                // GlobalClass.CurrentProfile must be set before this runs.
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}/Bookmarks/GetBookmark_new/{GlobalClass.CurrentProfile.UniqId}/{Language}");

                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    // A JSON null body deserializes to null, so the return can be null even on
                    // success.
                    bookmarkDetails = JsonConvert.DeserializeObject<BookmarkDetails>(responseString);
                }

                return bookmarkDetails;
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
                    // The body must be a JSON boolean such as true. Any other text throws, and the
                    // catch below turns that into false.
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
