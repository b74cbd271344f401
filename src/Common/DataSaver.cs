using System.IO;
using UnityEngine;

namespace Common
{
    public class DataSaver
    {
        private static DataSaver instance;

        /// <summary>
        /// Lazily created plain C# singleton, like SessionInstance.
        /// </summary>
        public static DataSaver Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DataSaver();
                }

                return instance;
            }
        }

        /// <summary>
        /// Reads the JSON file at persistentDataPath + path; a new T when there is no file.
        /// </summary>
        public T Load<T>(string path) where T : new()
        {
            var fullPath = Application.persistentDataPath + path;
            if (!File.Exists(fullPath))
            {
                return new T();
            }

            return JsonUtility.FromJson<T>(File.ReadAllText(fullPath));
        }

        public void Save(string path, object data)
        {
            File.WriteAllText(Application.persistentDataPath + path, JsonUtility.ToJson(data));
        }
    }
}
