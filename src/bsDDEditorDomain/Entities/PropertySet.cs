/*
 * A named property set with its properties. The constructor stores the given list itself, so the
 * caller and the set share any later changes to it.
 */
using System.Collections.Generic;

namespace RaldaDor.bsDDEditorDomain.Entities
{
    public class PropertySet
    {
        public string Name { get; set; }
        public List<Property> Properties { get; set; }

        public PropertySet(string name, List<Property> properties)
        {
            Name = name;
            Properties = properties;
        }
    }
}
