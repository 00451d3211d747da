/*
 * One allowed value of a property in the domain: a name and a description, set at construction and
 * changeable afterwards.
 */
namespace RaldaDor.bsDDEditorDomain.Entities
{
    public class PropertyAvailableValueData
    {
        public string Name { get; set; }
        public string Description { get; set; }

        public PropertyAvailableValueData(string name, string description)
        {
            Name = name;
            Description = description;
        }
    }
}
