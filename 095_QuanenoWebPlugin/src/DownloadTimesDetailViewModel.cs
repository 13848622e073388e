/*
 * A view model for a detail window about one bin file's download records. The constructor copies
 * the file's fields from an AbstractBinFile and the record list from a DownloadTimesDetailResult
 * into bindable properties. It derives two of them: a formatted creation time, and a license label
 * looked up in the static SupportLicenseIDs table. Every setter raises PropertyChanged only when
 * the value really changes.
 */
using Quaneno.Gui.Wpf.Core.Mvvm;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Quaneno.Web.Core;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Quaneno.Web.Plugin
{
    internal class DownloadTimesDetailViewModel : ViewModelBase
    {
        #region Fields
        private bool _isLicense;
        private string _partNo;
        private string _binFileName;
        private string _codeChecksum;
        private string _createDate;
        private string _cyberonVr;
        private string _application;
        /// <summary>
        /// Starts as true; the constructor then overwrites it based on whether Application is
        /// empty.
        /// </summary>
        private bool _isApplicationEnabled = true;
        private List<DownloadTimesDetail> _details;
        #endregion

        #region Constructors

        /// <summary>
        /// Both arguments must be non-null, because their members are read straight away.
        /// </summary>
        public DownloadTimesDetailViewModel(AbstractBinFile downloadTimeResult, DownloadTimesDetailResult detailsResult)
        {
            // This writes the field directly and skips the Details setter; no view is bound yet,
            // so no change notice is needed.
            _details = detailsResult.Details;
            PartNo = downloadTimeResult.Body;
            BinFileName = downloadTimeResult.Filename;
            CodeChecksum = downloadTimeResult.CodeChecksum;
            // The invariant culture keeps '/' and ':' as the separators whatever the user's
            // regional settings are, for example giving the pattern yyyy/MM/dd HH:mm:ss with a
            // 24-hour clock.
            CreateDate = downloadTimeResult.GenerateTime.ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
            CyberonVr = GetCyberonVrString(downloadTimeResult.LicenseIDs);
            Application = downloadTimeResult.ProductApplication;
            // Enabled only when the file carries no product application, so an application that is
            // already set cannot be edited.
            IsApplicationEnabled = string.IsNullOrEmpty(Application);
        }
        #endregion

        #region Properties
        public bool IsLicense
        {
            get { return _isLicense; }
            set
            {
                // Each setter returns early on an equal value, so bindings get PropertyChanged
                // only on real changes. Strings are compared by value here, but Details is
                // compared by reference.
                if (_isLicense == value) { return; }
                _isLicense = value;
                RaisePropertyChanged("IsLicense");
            }
        }

        public string PartNo
        {
            get { return _partNo; }
            set
            {
                if (_partNo == value) { return; }
                _partNo = value;
                RaisePropertyChanged("PartNo");
            }
        }

        public string BinFileName
        {
            get { return _binFileName; }
            set
            {
                if (_binFileName == value) { return; }
                _binFileName = value;
                RaisePropertyChanged("BinFileName");
            }
        }

        public string CodeChecksum
        {
            get { return _codeChecksum; }
            set
            {
                if (_codeChecksum == value) { return; }
                _codeChecksum = value;
                RaisePropertyChanged("CodeChecksum");
            }
        }

        public string CreateDate
        {
            get { return _createDate; }
            set
            {
                if (_createDate == value) { return; }
                _createDate = value;
                RaisePropertyChanged("CreateDate");
            }
        }

        public string CyberonVr
        {
            get { return _cyberonVr; }
            set
            {
                if (_cyberonVr == value) { return; }
                _cyberonVr = value;
                RaisePropertyChanged("CyberonVr");
            }
        }

        public string Application
        {
            get { return _application; }
            set
            {
                if (_application == value) { return; }
                _application = value;
                RaisePropertyChanged("Application");
            }
        }

        public bool IsApplicationEnabled
        {
            get { return _isApplicationEnabled; }
            set
            {
                if (_isApplicationEnabled == value) { return; }
                _isApplicationEnabled = value;
                RaisePropertyChanged("IsApplicationEnabled");
            }
        }

        public List<DownloadTimesDetail> Details
        {
            get { return _details; }
            set
            {
                if (_details == value) { return; }
                _details = value;
                RaisePropertyChanged("Details");
            }
        }

        /// <summary>
        /// Maps a license ID to a pair of label and bitness text. GetCyberonVrString reads only the
        /// entries whose label matches its filter.
        /// </summary>
        internal static Dictionary<string, KeyValuePair<string, string>> SupportLicenseIDs { get; } = new Dictionary<string, KeyValuePair<string, string>>()
        {
            { "31baf183-bc0c-4ed6-adf9-221cf9fbf7be", new KeyValuePair<string, string>("Cyberon VR", "16-bit")},
            { "81f56209-efcb-4f5c-8b90-91302c31baee", new KeyValuePair<string, string>("Cyberon VR", "32-bit")}
        };
        #endregion

        #region private methods
        /// <summary>
        /// Walks the server's license IDs in order and returns the bitness text of the first one
        /// found in the filtered table. For example, if the list contains only the second key, the
        /// result is "32-bit". If nothing matches, or the list is empty, the result is "Disable". A
        /// null list throws.
        /// </summary>
        private static string GetCyberonVrString(IEnumerable<string> serverlicenseIDs)
        {
            // Builds a dictionary from ID to bitness text, keeping only the entries that carry the
            // filter's label.
            var licenses = SupportLicenseIDs.Where(licenseIDs => licenseIDs.Value.Key == "Cyberon VR").ToDictionary(licenseIDs => licenseIDs.Key, licenseIDs => licenseIDs.Value.Value);

            foreach (var serverLicense in serverlicenseIDs)
            {
                foreach (var license in licenses)
                {
                    if (serverLicense == license.Key)
                    {
                        return license.Value;
                    }
                }
            }
            // Reached when no server ID matches any supported ID.
            return "Disable";
        }
        #endregion
    }
}
