using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace RaldaDor.bsDDConnectAPI.Factories
{
    /// <summary>
    /// The one HttpClient shared by the factories. The service's address is the environment
    /// variable BSDD_API_URL, else the public bsDD API.
    /// </summary>
    internal static class BsddClient
    {
        const string k_api_url_variable = "BSDD_API_URL";
        const string k_default_api_url = "https://api.bsdd.buildingsmart.org";

        private static readonly HttpClient s_client = new HttpClient();

        /// <summary>
        /// GETs the path from the service and reads its JSON answer; an answer that is not a
        /// success throws HttpRequestException.
        /// </summary>
        public static async Task<T> GetAsync<T>(string pathAndQuery)
        {
            string baseUrl = (Environment.GetEnvironmentVariable(k_api_url_variable) ?? k_default_api_url).TrimEnd('/');
            using (HttpResponseMessage response = await s_client.GetAsync(baseUrl + pathAndQuery))
            {
                response.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
        }
    }
}
