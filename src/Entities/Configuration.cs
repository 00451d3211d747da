/*
 * Holds one dictionary URI, which can be set through the constructor or later through the
 * property.
 */
namespace RaldaDor.bsDDEditorApplication.Entities
{

    public class Configuration
    {   
        public string DictionaryURI { get; set; }

        public Configuration() { }
        public Configuration(string dictionaryURI)
        {
          
            DictionaryURI = dictionaryURI;
        }
    }
}
