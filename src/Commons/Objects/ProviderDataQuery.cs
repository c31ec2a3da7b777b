/*
 * Read methods use the row MoveNext last moved to, so call them only after MoveNext has returned
 * true.
 */
using System;
using System.Management;

namespace IXVEVO.TouchpointAnalyticsClient.Commons.Objects
{
    /// <summary>
    /// Runs a WQL query and reads the current row's properties; a null value reads as 0, false or null.
    /// </summary>
    public class ProviderDataQuery
    {
        private readonly ManagementObjectCollection.ManagementObjectEnumerator enumerator;

        public ProviderDataQuery(string query)
        {
            // The search runs as the object is built, so a bad query or class can throw from this
            // constructor.
            enumerator = new ManagementObjectSearcher(query).Get().GetEnumerator();
        }

        public bool MoveNext()
        {
            return enumerator.MoveNext();
        }

        public string ReadString(string property)
        {
            object value = enumerator.Current[property];
            return value == null ? null : value.ToString();
        }

        public int ReadInt(string property)
        {
            // Convert.ToInt32 turns null into 0 but throws OverflowException for a value above
            // Int32.MaxValue; use ReadLong for those.
            return Convert.ToInt32(enumerator.Current[property]);
        }

        public long ReadLong(string property)
        {
            return Convert.ToInt64(enumerator.Current[property]);
        }

        public bool ReadBool(string property)
        {
            // A string converts only if it reads "True" or "False"; any nonzero number gives true.
            return Convert.ToBoolean(enumerator.Current[property]);
        }
    }
}
