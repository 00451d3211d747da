using System.Collections.Generic;

namespace RaldaDor.bsDDEditorDomain.Entities
{
    /// <summary>
    /// A class with the property sets chosen for it, as saved to a project.
    /// </summary>
    public class ClassData
    {
        public string Name { get; set; }
        public string Uri { get; set; }
        public List<PropertySet> PropertySets { get; set; }
    }
}
