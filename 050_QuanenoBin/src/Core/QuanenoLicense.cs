/*
 * Holds the ID, company, name and expiry of a license on top of System.ComponentModel.License,
 * builds the license key from those fields, and wipes them all on Dispose.
 */
using System;
using System.ComponentModel;

namespace Quaneno.Bin.Core
{
    /// <summary>
    /// 自訂License類別。
    /// </summary>
    public class QuanenoLicense : License
    {
        internal byte[] ExtraData { get; set; } = new byte[0];
        public QuanenoLicense(string id, string companyName, string licenseName, DateTime endDateTime)
        {
            this.ID = id;
            this.CompanyName = companyName;
            this.LicenseName = licenseName;
            this.EndDateTime = endDateTime;
        }
        /// <summary>
        /// Resets every field rather than releasing resources; afterwards LicenseKey yields "{}__"
        /// and EndDateTime reads as DateTime.MaxValue.
        /// </summary>
        public override void Dispose()
        {
            this.ID = string.Empty;
            this.CompanyName = string.Empty;
            this.LicenseName = string.Empty;
            this.FormateVersion = 0;
            this.EndDateTime = DateTime.MaxValue;
            this.ExtraData = new byte[0];
        }

        /// <summary>
        /// Recomputed on every read; for example, ID "A1", CompanyName "Co" and LicenseName "Pro"
        /// give "{A1}_Co_Pro".
        /// </summary>
        public override string LicenseKey => "{" + this.ID + "}" + "_" + this.CompanyName + "_" + this.LicenseName;
        public string ID
        {
            get; internal set;
        }
        public string CompanyName
        {
            get; internal set;
        }
        public string LicenseName
        {
            get; internal set;
        }
        public DateTime EndDateTime
        {
            get; internal set;
        }

        internal int FormateVersion { get; set; }
    }
}
