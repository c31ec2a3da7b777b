/*
 * Tags a class with a key; Program.Collect reads it by reflection and prints it before each
 * record.
 */
using System;

namespace IXVEVO.TouchpointAnalyticsClient.Commons.Objects.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DataClassKeyAttribute : Attribute
    {
        public DataClassKeyAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; private set; }
    }
}
