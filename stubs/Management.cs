// Stand-in for System.Management (WMI), which only Windows has. It answers "SELECT * FROM <class>"
// with the instances in <class>.json, a JSON array of objects, in the folder that WMI_DATA names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message)
        {
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        public ManagementObjectCollection Get()
        {
            // Only the exact form SELECT * FROM class is accepted; real WMI also takes WHERE
            // clauses and column lists, which throw here.
            Match match = Regex.Match(queryString, @"^\s*SELECT\s+\*\s+FROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                throw new ManagementException("Invalid query");
            }
            string file = Path.Combine(Environment.GetEnvironmentVariable("WMI_DATA") ?? "", match.Groups[1].Value + ".json");
            if (!File.Exists(file))
            {
                throw new ManagementException("Invalid class");
            }
            return new ManagementObjectCollection(JArray.Parse(File.ReadAllText(file)));
        }
    }

    public class ManagementObjectCollection
    {
        private readonly JArray instances;

        internal ManagementObjectCollection(JArray instances)
        {
            this.instances = instances;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(instances.GetEnumerator());
        }

        public class ManagementObjectEnumerator
        {
            private readonly IEnumerator<JToken> instances;

            internal ManagementObjectEnumerator(IEnumerator<JToken> instances)
            {
                this.instances = instances;
            }

            public ManagementBaseObject Current
            {
                get { return new ManagementBaseObject((JObject)instances.Current); }
            }

            public bool MoveNext()
            {
                return instances.MoveNext();
            }
        }
    }

    public class ManagementBaseObject
    {
        private readonly JObject properties;

        internal ManagementBaseObject(JObject properties)
        {
            this.properties = properties;
        }

        public object this[string propertyName]
        {
            get
            {
                JToken value;
                if (!properties.TryGetValue(propertyName, out value))
                {
                    throw new ManagementException("Not found");
                }
                // Values come back as Newtonsoft's JSON types, such as an integer as long, not the
                // CIM types real WMI returns, such as UInt32.
                return ((JValue)value).Value;
            }
        }
    }
}
