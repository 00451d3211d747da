/*
 * One property of a chosen set as the domain holds it: name, URI, data type, value kind, texts and
 * allowed values, all settable.
 */
using System.Collections.Generic;

namespace RaldaDor.bsDDEditorDomain.Entities
{
    public class Property
    {
        public string Name { get; set; }
        public string Uri { get; set; }
        public string DataType { get; set; }
        public string PropertyValueKind { get; set; }
        public string Definition { get; set; }
        public string Description { get; set; }
        public List<PropertyAvailableValueData> AvailableValues { get; set; }
    }
}
