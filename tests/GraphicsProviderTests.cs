using System;
using System.Collections.Generic;
using System.IO;
using IXVEVO.TouchpointAnalyticsClient.Commons.Interfaces;
using IXVEVO.TouchpointAnalyticsClient.Commons.Objects;
using IXVEVO.TouchpointAnalyticsClient.DataClasses.Graphics;
using IXVEVO.TouchpointAnalyticsClient.Providers.Graphics;
using Xunit;

namespace IXVEVO.TouchpointAnalyticsClient.Tests
{
    /// <summary>
    /// One class, as WMI_DATA, the stand-in's data folder, is one per process.
    /// </summary>
    public class GraphicsProviderTests : IDisposable, IDataClassCollector
    {
        /// <summary>
        /// Placeholders: {0} AdapterRAM, {1} horizontal resolution, {2} driver version, {3}
        /// DeviceID; doubled braces stay literal braces after String.Format.
        /// </summary>
        private const string Adapter =
            "{{\"AdapterRAM\": {0}, \"Availability\": 3, \"ConfigManagerErrorCode\": 0, \"ConfigManagerUserConfig\": false, " +
            "\"CurrentHorizontalResolution\": {1}, \"CurrentVerticalResolution\": 1080, \"CurrentRefreshRate\": 60, " +
            "\"Name\": \"Adapter\", \"DriverVersion\": \"{2}\", \"Status\": \"OK\", \"DeviceID\": \"{3}\"}}";

        private readonly string folder = Directory.CreateTempSubdirectory().FullName;
        private readonly List<GraphicsDataClass> collected = new List<GraphicsDataClass>();
        private readonly ProviderStateFile stateFile;

        public GraphicsProviderTests()
        {
            stateFile = new ProviderStateFile(Path.Combine(folder, "Graphics.json"));
            Environment.SetEnvironmentVariable("WMI_DATA", folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        void IDataClassCollector.Collect(DataClass dataClass)
        {
            collected.Add((GraphicsDataClass)dataClass);
        }

        private void WriteAdapters(params string[] adapters)
        {
            File.WriteAllText(Path.Combine(folder, "Win32_VideoController.json"), "[" + String.Join(",", adapters) + "]");
        }

        private List<GraphicsDataClass> Run(GraphicsProvider provider)
        {
            // The same list comes back every time, so a list held from an earlier call is emptied
            // by the next Run.
            collected.Clear();
            provider.CollectNewDataClasses(stateFile, this);
            return collected;
        }

        [Fact]
        public void CollectsNewAndChangedAdaptersOnly()
        {
            // 2147483648 (above Int32.MaxValue) is 2048 × 1048576, and 2048 is expected; 1048575,
            // one short of 1048576, expects 0; width 0 expects no resolution.
            WriteAdapters(String.Format(Adapter, 2147483648, 1920, "1.0", "A"), String.Format(Adapter, 1048575, 0, "1.0", "B"));
            List<GraphicsDataClass> records = Run(new GraphicsProvider());
            Assert.Equal(2, records.Count);
            Assert.Equal(2048, records[0].AdapterRAM);
            Assert.Equal("1920 x 1080", records[0].CurrentResolution);
            Assert.True(records[0].IsAeroEnabled);
            Assert.Equal(0, records[1].AdapterRAM);
            Assert.Null(records[1].CurrentResolution);

            // Unchanged rows match the stored state, so nothing is collected.
            Assert.Empty(Run(new GraphicsProvider()));

            // Only A's driver version changes, so only A should be collected, and a further run
            // collects nothing.
            WriteAdapters(String.Format(Adapter, 2147483648, 1920, "2.0", "A"), String.Format(Adapter, 1048575, 0, "1.0", "B"));
            records = Run(new GraphicsProvider());
            Assert.Equal("A", Assert.Single(records).ID);
            Assert.Empty(Run(new GraphicsProvider()));
        }

        [Fact]
        public void SkipsUnreadableRow()
        {
            WriteAdapters("{\"DeviceID\": \"broken\"}", String.Format(Adapter, 0, 1920, "1.0", "A"));
            Assert.Equal("A", Assert.Single(Run(new GraphicsProvider())).ID);
        }

        [Fact]
        public void FailedQueryLeavesStateAsItWas()
        {
            WriteAdapters(String.Format(Adapter, 0, 1920, "1.0", "A"));
            Run(new GraphicsProvider());
            string state = File.ReadAllText(Path.Combine(folder, "Graphics.json"));
            File.Delete(Path.Combine(folder, "Win32_VideoController.json"));

            Assert.Empty(Run(new GraphicsProvider()));
            Assert.Equal(state, File.ReadAllText(Path.Combine(folder, "Graphics.json")));
        }

        private class AeroFailingProvider : GraphicsProvider
        {
            /// <summary>
            /// Forces the Aero check to fail; records are still expected, with IsAeroEnabled false.
            /// </summary>
            protected override bool GetAeroInfo()
            {
                throw new InvalidOperationException("no DWM");
            }
        }

        [Fact]
        public void AeroFailureStillGivesRecords()
        {
            WriteAdapters(String.Format(Adapter, 0, 1920, "1.0", "A"));
            Assert.False(Assert.Single(Run(new AeroFailingProvider())).IsAeroEnabled);
        }

        [Fact]
        public void MainPrintsEachCollectedRecordAndFailsOnBadState()
        {
            WriteAdapters(String.Format(Adapter, 0, 1920, "1.0", "A"), String.Format(Adapter, 0, 1920, "1.0", "B"));
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // Main puts the state file in the folder it is given, so this run shares the
                // test's state and its two new adapters print two lines.
                Assert.Equal(0, Program.Main(new string[] { folder }));
                string[] lines = output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(2, lines.Length);
                // Each line is the DataClassKey, a space and the record's JSON; the test expects
                // the key 7.9.
                Assert.All(lines, line => Assert.StartsWith("7.9 {", line));

                // Read cannot parse this, and Main must catch the exception and return 1.
                File.WriteAllText(Path.Combine(folder, "Graphics.json"), "not JSON");
                Assert.Equal(1, Program.Main(new string[] { folder }));
            }
            finally
            {
                // Restores the console writer even after a failed assert, so later output does not
                // go into the StringWriter.
                Console.SetOut(console);
            }
        }
    }
}
