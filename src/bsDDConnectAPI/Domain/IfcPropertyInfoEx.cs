using Newtonsoft.Json;

namespace RaldaDor.bsDDConnectAPI.Domain
{
    /// <summary>
    /// The details of one property, fetched on demand.
    /// </summary>
    public class IfcPropertyInfoEx
    {
        [JsonProperty("description")]
        private string Description { get; set; }

        public string GetDescription()
        {
            return Description;
        }
    }
}
