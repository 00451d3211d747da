/*
 * JSON shape for one named property set and its properties.
 */
namespace RaldaDor.bsDDEditorApplication.Entities
{
    public class PropertySetToJson
    {
        public string Name { get; set; }
        public PropertyToJson[] Properties { get; set; }
    }
   
}
