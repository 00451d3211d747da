/*
 * Writes an object to a file as indented JSON through Newtonsoft.Json, and reads a file back into
 * a requested type; errors reach the caller.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace RaldaDor.bsDDEditorApplication.Services
{
    public class SerializeService
    {
        public static void Serialize<T>(string filePath, T data)
        {
            try
            {
                var json = JsonConvert.SerializeObject(data, Formatting.Indented);
                // A StreamWriter created with only a path overwrites any existing file. Disposing
                // it at the end of the block flushes the text.
                using (var sw = new StreamWriter(filePath))
                {
                    sw.Write(json);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static T Deserialize<T>(string filePath)
        {
            T result = default(T);
            // A missing path throws FileNotFoundException with no message. A file holding the JSON
            // literal null returns default(T).
            if (File.Exists(filePath))
            {
                try
                {
                    var fileContent = File.ReadAllText(filePath);
                    result = JsonConvert.DeserializeObject<T>(fileContent);
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else
            {
                throw new FileNotFoundException();
            }

            return result;
        }
    }
}
