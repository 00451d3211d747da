using RaldaDor.bsDDConnectAPI.Domain;
using System;
using System.Threading.Tasks;

namespace RaldaDor.bsDDConnectAPI.Factories
{
    public static class IfcPropertyInfoExFactory
    {
        /// <summary>
        /// Fetches one property's details. The property URI is absolute, so the dictionary URI
        /// is not needed to find it.
        /// </summary>
        public static Task<IfcPropertyInfoEx> CreateAsync(string propertyUri, string dictionaryUri)
        {
            return BsddClient.GetAsync<IfcPropertyInfoEx>($"/api/Property/v4?uri={Uri.EscapeDataString(propertyUri)}");
        }
    }
}
