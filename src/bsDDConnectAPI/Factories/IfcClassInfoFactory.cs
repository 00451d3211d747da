/*
 * Builds a class URI from the dictionary and the class name, and asks the service for that class
 * with its class properties.
 */
using RaldaDor.bsDDConnectAPI.Domain;
using System;
using System.Threading.Tasks;

namespace RaldaDor.bsDDConnectAPI.Factories
{
    public static class IfcClassInfoFactory
    {
        /// <summary>
        /// Fetches the class {dictionaryUri}/class/{className} with its class properties.
        /// </summary>
        public static Task<IfcClassInfo> CreateAsync(string className, string dictionaryUri)
        {
            // The whole URI is escaped, so characters such as '/' and ':' stay inside the Uri
            // query value.
            string classUri = Uri.EscapeDataString($"{dictionaryUri}/class/{className}");
            return BsddClient.GetAsync<IfcClassInfo>($"/api/Class/v1?Uri={classUri}&IncludeClassProperties=true");
        }
    }
}
