using System;
using System.Diagnostics;
using System.IO;
using IXVEVO.TouchpointAnalyticsClient.Commons.Interfaces;
using IXVEVO.TouchpointAnalyticsClient.Commons.LogWrapper;
using IXVEVO.TouchpointAnalyticsClient.Commons.Objects;
using IXVEVO.TouchpointAnalyticsClient.Commons.Objects.Attributes;
using IXVEVO.TouchpointAnalyticsClient.Providers.Graphics;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using Newtonsoft.Json;

namespace IXVEVO.TouchpointAnalyticsClient
{
    /// <summary>
    /// Runs the graphics provider once, with its state file in the folder given as the first
    /// argument (the working folder when none is), and prints each collected record.
    /// </summary>
    public class Program : IDataClassCollector
    {
        private static readonly ILog LOG = LogManager.GetLogger(typeof(Program));

        public static int Main(string[] args)
        {
            ConsoleAppender appender = new ConsoleAppender();
            appender.Target = ConsoleAppender.ConsoleError;
            appender.Layout = new PatternLayout("%-5level %logger - %message%newline");
            BasicConfigurator.Configure(appender);

            GraphicsProvider provider = new GraphicsProvider();
            string stateFolder = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
            ProviderStateFile stateFile = new ProviderStateFile(Path.Combine(stateFolder, provider.Name + ".json"));
            try
            {
                provider.CollectNewDataClasses(stateFile, new Program());
            }
            catch (Exception e)
            {
                String msg = "Provider " + provider.Name + " failed: " + e.Message;
                LOG.Error(msg, e);
                EventLog.WriteEntry(Provider.EventLogSource, msg, EventLogEntryType.Error, (int)provider.DefaultErrorCode);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Writes the record as one line: its DataClassKey, a space, then its JSON.
        /// </summary>
        public void Collect(DataClass dataClass)
        {
            DataClassKeyAttribute key = (DataClassKeyAttribute)Attribute.GetCustomAttribute(dataClass.GetType(), typeof(DataClassKeyAttribute));
            Console.WriteLine(key.Key + " " + JsonConvert.SerializeObject(dataClass));
        }
    }
}
