/*
 * Reads and writes account and profile data on the Profiles endpoints. GetAccount and GetProfile
 * are keyed by the current profile's UniqId, while GetRegister fetches content by language alone.
 * PostProfile and PostRegister send a Profile as JSON and return the Profile the server replies
 * with. Each method returns its new empty model on a non-success status and rethrows any
 * exception.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ZenveRia.Model;
using Newtonsoft.Json;

namespace ZenveRia.Services
{

    public class RegisterService
    {
        readonly HttpClient httpClient;

        public RegisterService()
        {
            httpClient = OurHTTPClient.HttpClientInstance();
        }

        public async Task<Account> GetAccount()
        {
            // Returned as is on a non-success status.
            Account account = new Account();
            try
            {
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}/Profiles/GetAccount/{GlobalClass.CurrentProfile.UniqId}/{Language}");
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    account = JsonConvert.DeserializeObject<Account>(responseString);
                }

                return account;
            }
            catch
            {
                // A bare catch that rethrows keeps the original stack trace, so the caller sees
                // the HTTP or JSON exception.
                throw;
            }
        }

        public async Task<Register> GetProfile()
        {
            Register register = new Register();
            try
            {
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                // Returns the Register model, not a Profile, built from the profile's UniqId and
                // the language.
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}/Profiles/GetProfile/{GlobalClass.CurrentProfile.UniqId}/{Language}");
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    register = JsonConvert.DeserializeObject<Register>(responseString);
                }

                return register;
            }
            catch
            {
                throw;
            }
        }

        public async Task<Register> GetRegister()
        {
            Register register = new Register();
            try
            {
                var Language = Microsoft.Maui.Storage.Preferences.Get("user_language", "en-US");
                // There is no profile id in this path, so it runs even when
                // GlobalClass.CurrentProfile has not been set.
                var responseMessage = await httpClient.GetAsync($"{GlobalClass.IPServer}" + "/Profiles/GetRegisterContent/" + Language + "");
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    register = JsonConvert.DeserializeObject<Register>(responseString);
                }

                return register;
            }
            catch
            {
                throw;
            }
        }

        public async Task<Profile> PostProfile(Profile profile)
        {
            // Holds the Profile the server sends back, and stays empty if the status is not a
            // success.
            Profile register = new Profile();
            try
            {
                HttpContent content = new StringContent(JsonConvert.SerializeObject(profile), Encoding.UTF8, "application/json");

                var prefix = @"";
                // Posts to PostProfile; PostRegister below differs only in posting to
                // PostRegisterContent.
                string myURL = $@"{GlobalClass.IPServer}" + prefix + "/Profiles/PostProfile";

                HttpResponseMessage responseMessage = await httpClient.PostAsync(myURL, content);
                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseContent = await responseMessage.Content.ReadAsStringAsync();
                    // The reply replaces the empty Profile; a JSON null body makes the result
                    // null.
                    register = JsonConvert.DeserializeObject<Profile>(responseContent);
                }

                return register;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<Profile> PostRegister(Profile profile)
        {
            Profile register = new Profile();
            try
            {
                HttpContent content = new StringContent(JsonConvert.SerializeObject(profile), Encoding.UTF8, "application/json");

                var prefix = @"";
                // Same request and handling as PostProfile; only the endpoint name differs.
                string myURL = $@"{GlobalClass.IPServer}" + prefix + "/Profiles/PostRegisterContent";

                HttpResponseMessage responseMessage = await httpClient.PostAsync(myURL, content);
                if (responseMessage.IsSuccessStatusCode)
                {
                    string responseContent = await responseMessage.Content.ReadAsStringAsync();
                    register = JsonConvert.DeserializeObject<Profile>(responseContent);
                }

                return register;
            }
            catch (Exception)
            {
                // Unlike the SaveBookmark methods elsewhere, failures here reach the caller as
                // exceptions.
                throw;
            }
        }
    }
}
