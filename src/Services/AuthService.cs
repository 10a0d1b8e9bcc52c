/*
 * Sends the user name and password as path segments of a GET to the Auth endpoint and turns the
 * JSON reply into a Profile. A rejected request returns an empty Profile instead of throwing.
 */
using ZenveRia.Model;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace ZenveRia.Services
{
    public class AuthService
    {
        readonly HttpClient httpClient;

        public AuthService()
        {
            httpClient = OurHTTPClient.HttpClientInstance();
        }

        public async Task<Profile> Check(string UserName, string Password)
        {
            try
            {
                // Each value is percent-escaped so characters like / or ? stay inside one segment.
                // A null becomes an empty segment, e.g. a null name gives .../Auth//x.
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, $@"{GlobalClass.IPServer}/Auth/{Uri.EscapeDataString(UserName ?? string.Empty)}/{Uri.EscapeDataString(Password ?? string.Empty)}");
                HttpResponseMessage response = await httpClient.SendAsync(request);
                if (response.IsSuccessStatusCode)
                {
                    string responseString = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<Profile>(responseString);
                }
                else
                {
                    // A non-success status returns a default Profile, so callers must inspect its
                    // fields instead of catching an error.
                    return new Profile();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<bool> IsAuthenticated()
        {
            try
            {
                await Task.Delay(1000);
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
