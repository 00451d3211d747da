/*
 * JSON shape for one property: its name, URI, definition, description, data type fields and list
 * of allowed values.
 */
namespace RaldaDor.bsDDEditorApplication.Entities
{
    public class PropertyToJson
    {
        public string Name { get; set; }
        public string PropertyUri { get; set; }
        public string Definition { get; set; }
        public string Description { get; set; }
        public string DataType { get; set; }
        public string DataTypeSpec { get; set; }
        public AvailableValueToJson[] AvailableValues { get; set; }

    }
}
