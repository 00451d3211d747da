/*
 * Pairs an opened class's JSON form with a string naming its entity type. Its setters only assign
 * and raise no change notifications, unlike the bindable UI entities.
 */
namespace RaldaDor.bsDDEditorApplication.Entities
{
    public class OpenEntityInfo
    {
        private ClassToJson _entityOpened;
        public ClassToJson EntityOpened
        {
            get { return _entityOpened; }
            set
            {
                _entityOpened = value;
            }
        }

        private string _entityType;
        public string EntityType
        {
            get { return _entityType; }
            set
            {
                _entityType = value;
            }
        }

        public OpenEntityInfo(ClassToJson classToJson, string entityType)
        {
            _entityOpened = classToJson;
            _entityType = entityType;
            
        }
    }
}
