using System;
using System.Collections.Generic;
using System.Diagnostics;
using IXVEVO.TouchpointAnalyticsClient.Commons.Interfaces;

namespace IXVEVO.TouchpointAnalyticsClient.Commons.Objects
{
    public abstract class Provider
    {
        public const string EventLogSource = "TouchpointAnalyticsClient";

        #region Provider Impl

        public abstract string Name { get; }

        public abstract Type DataClassType { get; }

        public abstract WindowsEventCodes DefaultErrorCode { get; }

        public abstract void CollectNewDataClasses(ProviderStateFile providerStateFile, IDataClassCollector dataClassCollector);

        #endregion

        #region Helpers

        protected void LogWindowsEventWarning(string message, WindowsEventCodes code)
        {
            EventLog.WriteEntry(EventLogSource, message, EventLogEntryType.Warning, (int)code);
        }

        /// <summary>
        /// Collects each record that is new or differs from the stored one with its ID, puts it in
        /// the state in place of that one, and writes the state back; stored records not read again stay.
        /// </summary>
        protected void MergeAndCollectDataclasses(IEnumerable<DataClass> dataClasses, ProviderStateFile providerStateFile, IDataClassCollector dataClassCollector)
        {
            List<DataClass> state = providerStateFile.Read(DataClassType);
            foreach (DataClass dataClass in dataClasses)
            {
                string id = ((IDetectable)dataClass).ID;
                int index = state.FindIndex(stored => ((IDetectable)stored).ID == id);
                if (index >= 0 && state[index].Equals(dataClass))
                {
                    continue;
                }
                dataClassCollector.Collect(dataClass);
                if (index >= 0)
                {
                    state[index] = dataClass;
                }
                else
                {
                    state.Add(dataClass);
                }
            }
            providerStateFile.Write(state);
        }

        #endregion
    }
}
