using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace RaldaDor.bsDDConnectAPI.Domain
{
    /// <summary>
    /// A class as the data dictionary answers it, with its class properties.
    /// </summary>
    public class IfcClassInfo
    {
        [JsonProperty("code")]
        private string Code { get; set; }
        [JsonProperty("uri")]
        private string Uri { get; set; }
        [JsonProperty("classProperties")]
        private List<IfcPropertyInfo> ClassProperties { get; set; }

        public string GetCode()
        {
            return Code;
        }

        public string GetUri()
        {
            return Uri;
        }

        /// <summary>
        /// Each property set name once, in the order the class properties name them.
        /// </summary>
        public List<string> GetAllSets()
        {
            return Properties().Select(e => e.PropertySet).Distinct().ToList();
        }

        public List<string> GetProperties(string setName)
        {
            return Properties().Where(e => e.PropertySet == setName).Select(e => e.Name).ToList();
        }

        /// <summary>
        /// The first class property of that name, whatever its set, or null.
        /// </summary>
        public IfcPropertyInfo GetPropertyInfo(string propertyName)
        {
            return Properties().FirstOrDefault(e => e.Name == propertyName);
        }

        private List<IfcPropertyInfo> Properties()
        {
            return ClassProperties ?? new List<IfcPropertyInfo>();
        }
    }
}
