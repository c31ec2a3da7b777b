/*
 * Reads every Win32_VideoController row from WMI, turns each row into a GraphicsDataClass, and
 * passes the list to the base class merge step. The collection follows a fixed order: the Aero
 * check first, then the query, then per-row parsing, then the merge. Each stage has its own
 * failure handling. A failed Aero check only leaves the flag false. A failed query ends the run
 * with nothing merged. A bad row is skipped. An error while iterating keeps the rows already
 * parsed. The Aero check and the query are virtual and can be replaced.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using IXVEVO.TouchpointAnalyticsClient.Commons;
using IXVEVO.TouchpointAnalyticsClient.Commons.LogWrapper;
using IXVEVO.TouchpointAnalyticsClient.Commons.Objects;
using IXVEVO.TouchpointAnalyticsClient.DataClasses.Graphics;

namespace IXVEVO.TouchpointAnalyticsClient.Providers.Graphics
{
    public class GraphicsProvider : Provider
    {
        #region Internals

        private static readonly ILog LOG = LogManager.GetLogger(typeof(GraphicsProvider));

        #endregion

        #region Provider Impl

        public override string Name
        {
            get { return "Graphics"; }
        }

        public override Type DataClassType
        {
            get { return typeof(GraphicsDataClass); }
        }

        public override WindowsEventCodes DefaultErrorCode
        {
            get { return WindowsEventCodes.WmiProviderGraphicsError; }
        }

        /// <summary>
        /// Main functionality, 
        /// 1) fetches data from the provider.
        /// 2) merges the records with the provider state and collects the new ones.
        /// </summary>
        public override void CollectNewDataClasses(ProviderStateFile providerStateFile, Commons.Interfaces.IDataClassCollector dataClassCollector)
        {

            #region Get Aero

            // Stays false when the Aero check throws, so every record from this run then reports
            // Aero as off.
            bool aeroEnabled = false;

            try
            {
                aeroEnabled = GetAeroInfo();
            }
            catch (Exception e)
            {
                String msg =
                    "Exception while finding if Aero is enabled: " + e.Message;
                LOG.Warn(msg, e);
                LogWindowsEventWarning(msg, WindowsEventCodes.WmiAeroEnabledError);
                // ignore
            }

            #endregion
            List<GraphicsDataClass> graphicsDataClassList = new List<GraphicsDataClass>();
            ProviderDataQuery result;

            #region Fetch From Provider
            try
            {
                // If the query cannot be created, the method returns early, so
                // MergeAndCollectDataclasses is not called at all for this run.
                result = GetWmiQueryResult();
            }
            catch (Exception e)
            {
                String msg = "Error while fetching values from WMI: " + e.Message;
                LOG.Warn(msg, e);
                LogWindowsEventWarning(msg, WindowsEventCodes.WmiProviderGraphicsExecuted);
                // no results
                return;
            }
            #endregion

            #region Parse And Log
            try
            {
                while (result.MoveNext())
                {
                    // This inner try isolates one row, so a read failure on one adapter drops only
                    // that adapter and the loop moves on to the next row.
                    try
                    {
                        GraphicsDataClass currDataClass = new GraphicsDataClass();
                        currDataClass.Detected = "detected";
                        // Converts bytes to megabytes with integer division. For example,
                        // 2147483648 / 1048576 = 2048, and any remainder below 1 MB is discarded.
                        currDataClass.AdapterRAM = (int)(result.ReadLong("AdapterRAM") / 1048576);
                        currDataClass.Availability = result.ReadInt("Availability");
                        currDataClass.ConfigError = result.ReadInt("ConfigManagerErrorCode");
                        currDataClass.UserConfig = result.ReadBool("ConfigManagerUserConfig");
                        int horiz = result.ReadInt("CurrentHorizontalResolution");
                        int vert = result.ReadInt("CurrentVerticalResolution");
                        // Both dimensions must be positive; otherwise CurrentResolution is left
                        // null rather than set to a string such as "0 x 0".
                        if (horiz > 0 && vert > 0)
                        {
                            currDataClass.CurrentResolution = "" + horiz + " x " + vert;
                        }
                        currDataClass.CurrentRefreshRate = result.ReadLong("CurrentRefreshRate");
                        currDataClass.AdapterName = result.ReadString("Name");
                        currDataClass.DriverVersion = result.ReadString("DriverVersion");
                        currDataClass.AdapterStatus = result.ReadString("Status");
                        currDataClass.AdapterDeviceID = result.ReadString("DeviceID");
                        currDataClass.IsAeroEnabled = aeroEnabled;
                        // Local time of parsing. Equality ignores it, so it does not make an
                        // unchanged adapter look new.
                        currDataClass.DateTime = DateTime.Now;
                        graphicsDataClassList.Add(currDataClass);
                        LOG.Debug("Found " + currDataClass);
                    }
                    catch (Exception e)
                    {
                        LOG.Warn("Could not parse Graphic device", e);
                        LogWindowsEventWarning("Could not parse Graphic device" + e.Message, WindowsEventCodes.WmiParseGraphic);
                    }
                }
            }
            catch (Exception e)
            {
                // Reached when MoveNext itself throws. The records parsed so far stay in the list
                // and are still merged below.
                LOG.WarnFormat("Error iterating on Graphics. Fetched {0} records. Exception is: {1}", graphicsDataClassList.Count, e.Message);
                LogWindowsEventWarning(String.Format("Error iterating on Graphics. Fetched {0} records. Exception is: {1}", graphicsDataClassList.Count, e.Message), WindowsEventCodes.WmiIterateGraphicError);
            }
            #endregion

            #region Merge and collect data classes
            // Runs after any parsing or iteration failure, and with an empty list if no row
            // parsed.
            MergeAndCollectDataclasses(graphicsDataClassList, providerStateFile, dataClassCollector);
            #endregion
        }
        #endregion

        #region Overridable methods
        /// <summary>
        /// Returns Aero state on Windows OS.
        /// </summary>
        protected virtual bool GetAeroInfo()
        {
            // The && short-circuits, so dwmapi.dll is only called when the OS major version is 6
            // or higher.
            return (Environment.OSVersion.Version.Major >= 6) && DwmIsCompositionEnabled();
        }

        /// <summary>
        /// With PreserveSig set to false, a failing HRESULT is raised as an exception and the out
        /// value becomes the return value; such an exception is caught by the Aero try block in
        /// CollectNewDataClasses.
        /// </summary>
        [DllImport("dwmapi.dll", PreserveSig = false)]
        private static extern bool DwmIsCompositionEnabled();

        /// <summary>
        /// Called once per collection run; each call builds a new query over every property of
        /// every video controller.
        /// </summary>
        public virtual ProviderDataQuery GetWmiQueryResult()
        {
            return new ProviderDataQuery("SELECT * FROM Win32_VideoController");
        }
        #endregion
    }
}
