using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IXVEVO.TouchpointAnalyticsClient.Commons.Objects
{
    /// <summary>
    /// A provider's records from its last run, kept on disk as a JSON list.
    /// </summary>
    public class ProviderStateFile
    {
        private readonly string path;

        public ProviderStateFile(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Reads the stored records as the given DataClass type; none while the file doesn't exist.
        /// </summary>
        public List<DataClass> Read(Type dataClassType)
        {
            List<DataClass> dataClasses = new List<DataClass>();
            if (File.Exists(path))
            {
                foreach (JToken token in JArray.Parse(File.ReadAllText(path)))
                {
                    dataClasses.Add((DataClass)token.ToObject(dataClassType));
                }
            }
            return dataClasses;
        }

        public void Write(List<DataClass> dataClasses)
        {
            File.WriteAllText(path, JsonConvert.SerializeObject(dataClasses, Formatting.Indented));
        }
    }
}
