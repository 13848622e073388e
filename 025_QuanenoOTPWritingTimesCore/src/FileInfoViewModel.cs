/*
 * Bindable copy of a FileInfoEx record for list views, adding a selection flag that raises
 * PropertyChanged and a label looked up from the supported license IDs.
 */
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Core.Factory;
using Quaneno.OTP_Writing_Times.Core.Rules;
using Quaneno.OTP_Writing_Times.Core.Service;
using Quaneno.Web.Core;
using System.ComponentModel;
using System.Linq;

namespace Quaneno.OTP_Writing_Times.Core
{
	public class FileInfoViewModel : FileInfoEx, INotifyPropertyChanged
	{
		#region vatiable
		private bool _isSelected;
		#endregion

		#region public event 
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region property
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}

			set
			{
				if (_isSelected != value)
				{
					this._isSelected = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
				}
			}
		}

		public string CyberonVR
		{
			get
			{
				// Recomputed on each read: the chip family's supported IDs are filtered by their
				// fixed label and mapped to their second item; the result belongs to the first
				// entry of LicenseIDs, in that order, that matches, or is an empty string if none
				// does.
				var supportLicnese = ProtectService.SupportLicenseIDs(Quaneno.Core.ChipFamily.NQ3281B)
					.Where(licenseIDs => licenseIDs.Value.Item1 == "Cyberon VR")
					.ToDictionary(licenseIDs => licenseIDs.Key, licenseIDs => licenseIDs.Value.Item2);

				foreach (var liencseid in LicenseIDs)
				{
					foreach (var supports in supportLicnese)
					{
						if (liencseid == supports.Key)
							return supports.Value;
					}
				}

				return string.Empty;
			}
		}
		#endregion

		#region constructor
		/// <summary>
		/// Copies each listed field from the given record.
		/// </summary>
		internal FileInfoViewModel(FileInfoEx file)
		{
			FileId = file.FileId;
			Filename = file.Filename;
			Body = file.Body;
			CodeChecksum = file.CodeChecksum;
			ProductApplication = file.ProductApplication;
			GenerateTime = file.GenerateTime;
			AvailableDownloadTimes = file.AvailableDownloadTimes;
			AlreadyDownloadTimes = file.AlreadyDownloadTimes;
			RemainingDownloadTimes = file.RemainingDownloadTimes;
			AlreadyProgrammedTimes = file.AlreadyProgrammedTimes;
			RemainingProgrammedTimes = file.RemainingProgrammedTimes;
			TotalRemainingTimes = file.TotalRemainingTimes;
			LicenseIDs = file.LicenseIDs;
		}
		#endregion
	}
}
