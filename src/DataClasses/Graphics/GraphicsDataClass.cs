/*
 * Describes one video adapter reading as a serializable record, with twelve fields written under
 * short numeric JSON keys. The provider fills every field from one WMI row and stamps the
 * DateTime. Equals and GetHashCode use the same twelve fields and leave out DateTime and
 * ClassVersion, so two readings of one unchanged adapter taken at different times compare equal.
 * ID exposes the adapter's device ID, and ToString gives the one-line form the provider writes to
 * its debug log.
 */
using System;
using IXVEVO.TouchpointAnalyticsClient.Commons.Interfaces;
using IXVEVO.TouchpointAnalyticsClient.Commons.Objects;
using IXVEVO.TouchpointAnalyticsClient.Commons.Objects.Attributes;
using Newtonsoft.Json;

namespace IXVEVO.TouchpointAnalyticsClient.DataClasses.Graphics
{

    [DataClassKey("7.9")]
    public class GraphicsDataClass : DataClass, IDetectable
    {
        #region Data Fields
        /// <summary>
        /// Each property is serialized under its numeric key, not its name, so renaming a property
        /// leaves the JSON unchanged but changing a key changes the output.
        /// </summary>
        [JsonProperty("1")]
        public String Detected { get; set; }
        /// <summary>
        /// Holds whole megabytes, because the provider divides the raw byte count by 1048576 before
        /// storing it.
        /// </summary>
        [JsonProperty("2")]
        public int AdapterRAM { get; set; }
        [JsonProperty("3")]
        public int Availability { get; set; }
        [JsonProperty("4")]
        public int ConfigError { get; set; }
        [JsonProperty("5")]
        public Boolean UserConfig { get; set; }
        /// <summary>
        /// Stays null when the provider reads a horizontal or vertical resolution that is zero or
        /// negative; otherwise it holds a string such as "1920 x 1080".
        /// </summary>
        [JsonProperty("6")]
        public String CurrentResolution { get; set; }
        [JsonProperty("7")]
        public long CurrentRefreshRate { get; set; }
        [JsonProperty("8")]
        public String AdapterName { get; set; }
        [JsonProperty("9")]
        public String DriverVersion { get; set; }
        [JsonProperty("10")]
        public String AdapterStatus { get; set; }
        [JsonProperty("11")]
        public String AdapterDeviceID { get; set; }
        [JsonProperty("12")]
        public Boolean IsAeroEnabled { get; set; }

        #endregion

        /// <summary>
        /// A fixed version string for this record's layout, kept apart from the DataClassKey
        /// attribute value.
        /// </summary>
        public override string ClassVersion
        {
            get { return "1.0"; }
        }

        /// <summary>
        /// in Graphics class we do not have time in the original object so
        /// we add this property to save the time_stamp field of the data class
        /// </summary>
        public override DateTime DateTime { get; set; }

        /// <summary>
        /// Read-only; it returns AdapterDeviceID, so it is null whenever the device ID is.
        /// </summary>
        public string ID
        {
            get
            {
                return AdapterDeviceID;
            }
        }

        public override string ToString()
        {
            return
              String.Format("Detected = {0}; AdapterRAM = {1}; Availability = {2}; ConfigError = {3}; UserConfig = {4}; CurrentResolution = {5}; CurrentRefreshRate = {6}; AdapterName = {7}; DriverVersion = {8}; AdapterStatus = {9}; AdapterDeviceID = {10}; IsAeroEnabled = {11}",
                Detected, AdapterRAM, Availability, ConfigError, UserConfig,
                CurrentResolution, CurrentRefreshRate, AdapterName, DriverVersion, AdapterStatus, AdapterDeviceID, IsAeroEnabled);
        }

        /// <summary>
        /// Field-by-field comparison with ordinal string equality, where two nulls count as equal;
        /// callers must pass a non-null instance.
        /// </summary>
        protected bool Equals(GraphicsDataClass other)
        {
            return string.Equals(Detected, other.Detected) && 
                AdapterRAM == other.AdapterRAM && 
                Availability == other.Availability && 
                ConfigError == other.ConfigError && 
                UserConfig == other.UserConfig && 
                string.Equals(CurrentResolution, other.CurrentResolution) && 
                CurrentRefreshRate == other.CurrentRefreshRate && 
                string.Equals(AdapterName, other.AdapterName) && 
                string.Equals(DriverVersion, other.DriverVersion) && 
                string.Equals(AdapterStatus, other.AdapterStatus) && 
                string.Equals(AdapterDeviceID, other.AdapterDeviceID) && 
                IsAeroEnabled == other.IsAeroEnabled;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check means an instance of a subclass never equals a plain
            // GraphicsDataClass, even with identical fields.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((GraphicsDataClass) obj);
        }

        public override int GetHashCode()
        {
            // Combines the same fields as Equals, each time multiplying by 397 and XOR-ing in the
            // next field. Null strings contribute 0. Unchecked lets the multiplication wrap on
            // overflow instead of throwing.
            unchecked
            {
                var hashCode = (Detected != null ? Detected.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ AdapterRAM;
                hashCode = (hashCode*397) ^ Availability;
                hashCode = (hashCode*397) ^ ConfigError;
                hashCode = (hashCode*397) ^ UserConfig.GetHashCode();
                hashCode = (hashCode*397) ^ (CurrentResolution != null ? CurrentResolution.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ CurrentRefreshRate.GetHashCode();
                hashCode = (hashCode*397) ^ (AdapterName != null ? AdapterName.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (DriverVersion != null ? DriverVersion.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (AdapterStatus != null ? AdapterStatus.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (AdapterDeviceID != null ? AdapterDeviceID.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ IsAeroEnabled.GetHashCode();
                return hashCode;
            }
        }
    }
}
