/*
 * One allowed value read from JSON. Newtonsoft fills the private code and description through
 * their attributes, and the getters expose them read-only.
 */
using Newtonsoft.Json;

namespace RaldaDor.bsDDConnectAPI.Domain
{
    public class IfcAllowedValue
    {
        [JsonProperty("code")]
        private string Code { get; set; }
        [JsonProperty("description")]
        private string Description { get; set; }

        public string GetCode()
        {
            return Code;
        }

        public string GetDescription()
        {
            return Description;
        }
    }
}
