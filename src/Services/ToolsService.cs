/*
 * Posts an ErrorLog to the SaveError endpoint and reports success through the Result field of the
 * log the server returns. Callers use it from their catch blocks, and here every exception becomes
 * false instead of propagating.
 */
using ZenveRia.Model;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace ZenveRia.Services
{
    public class ToolsService
    {
        readonly HttpClient httpClient;

        public ToolsService()
        {
            httpClient = OurHTTPClient.HttpClientInstance();
        }


        public async Task<bool> SaveError(ErrorLog errorLog)
        {
            
            try
            {
                HttpContent content = new StringContent(JsonConvert.SerializeObject(errorLog), Encoding.UTF8, "application/json");
                var prefix = @"";
                string myURL = $@"{GlobalClass.IPServer}" + prefix + "/Tools/SaveError";
                HttpResponseMessage responseMessage = await httpClient.PostAsync(myURL, content);
                if (responseMessage.IsSuccessStatusCode)
                {
                    var responseString = await responseMessage.Content.ReadAsStringAsync();
                    // The reply replaces the sent log. A JSON null body makes errorLog null, the
                    // next line throws into the catch, and the method returns false.
                    errorLog = JsonConvert.DeserializeObject<ErrorLog>(responseString);
                }
                // On a non-success status this is the Result of the log the caller passed in,
                // unchanged.
                return errorLog.Result;
            }
            catch (Exception)
            {
                return false;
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
