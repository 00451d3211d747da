/*
 * JSON shape for one exported class: a timestamp string, the class name and URI, and its property
 * sets.
 */
namespace RaldaDor.bsDDEditorApplication.Entities
{
    public class ClassToJson
    {
        // Generic Info
        public string Date { get; set; }
        public string ClassName { get; set; }
        public string ClassUri { get; set; }
        //Properties
        public PropertySetToJson[] PropertySets { get; set; }

        /// <summary>
        /// Returns false for both a null array and an empty one.
        /// </summary>
        public bool HasPropertySets()
        {
            return PropertySets != null && PropertySets.Length > 0;
        }
    }
}
