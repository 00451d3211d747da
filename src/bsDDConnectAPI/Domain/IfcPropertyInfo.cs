/*
 * One class property as read from the service's JSON. Newtonsoft fills the attributed properties,
 * private ones included. Name and PropertySet are internal so that IfcClassInfo can filter and
 * group by them; the other values are read through getters.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RaldaDor.bsDDConnectAPI.Domain
{
    /// <summary>
    /// One class property of a class answer.
    /// </summary>
    public class IfcPropertyInfo
    {
        [JsonProperty("name")]
        internal string Name { get; set; }
        [JsonProperty("propertySet")]
        internal string PropertySet { get; set; }
        [JsonProperty("dataType")]
        private string DataType { get; set; }
        [JsonProperty("propertyValueKind")]
        private string PropertyValueKind { get; set; }
        [JsonProperty("propertyUri")]
        private string PropertyUri { get; set; }
        [JsonProperty("description")]
        private string Description { get; set; }
        [JsonProperty("allowedValues")]
        private List<IfcAllowedValue> AllowedValues { get; set; }

        public string GetDataType()
        {
            return DataType;
        }

        public string GetPropertyValueKind()
        {
            return PropertyValueKind;
        }

        public string GetPropertyUri()
        {
            return PropertyUri;
        }

        public string GetDescription()
        {
            return Description;
        }

        public List<IfcAllowedValue> GetAvailableValues()
        {
            // A property without allowedValues in the JSON gives an empty list, so callers can
            // loop over it without checking for null.
            return AllowedValues ?? new List<IfcAllowedValue>();
        }
    }
}
