/*
 * Holds one available value's name in the JSON export shape.
 */
namespace RaldaDor.bsDDEditorApplication.Entities
{
    public class AvailableValueToJson
    {
        public string Name { get; set; }

    }
}
