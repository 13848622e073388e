/*
 * Queries the client's file records through the web service within a date range, deletes selected
 * records and loads the download-times details of one record. Execute, Remove and Detail each
 * check the library version first and return that result on failure. Results are stored by
 * assigning new collections to Files and Details so their change notifications fire.
 */
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Core.Rules;
using Quaneno.OTP_Writing_Times.Core.Service;
using Quaneno.Web.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.OTP_Writing_Times.Core
{
	public class Query
	{
		#region property
		public ClientInformation Information { get; }

		public BaseOption<FileInfoViewModel> File { get; } = new BaseOption<FileInfoViewModel>(null, true);

		public BaseOption<ObservableCollection<FileInfoViewModel>> Files { get; } = new BaseOption<ObservableCollection<FileInfoViewModel>>(new ObservableCollection<FileInfoViewModel>(), true);

		public ValidationRuleOption<DateTime> TimeFrom { get; }

		public ValidationRuleOption<DateTime> TimeTo { get; }


		public BaseOption<ObservableCollection<DownloadTimesDetail>> Details { get; } = new BaseOption<ObservableCollection<DownloadTimesDetail>>(new ObservableCollection<DownloadTimesDetail>(), true);
		#endregion

		#region constructor
		internal Query(ClientInformation information, RulesTable ruleTable)
		{
			Information = information;
			// The default range covers the last three months up to now.
			TimeFrom = new ValidationRuleOption<DateTime>(DateTime.Now.AddMonths(-3), true, ItemType.TimeFrom, ruleTable);
			TimeTo = new ValidationRuleOption<DateTime>(DateTime.Now, true, ItemType.TimeTo, ruleTable);
		}
		#endregion

		#region public mehtod
		/// <summary>
		/// Each selected record is deleted in turn; the first failure, or else the last result,
		/// decides the return value and whether the list is filtered.
		/// </summary>
		public Tuple<bool, ErrorCode> Remove(IList<FileInfoViewModel> viewLists, IEnumerable<FileInfoViewModel> selectedItems)
		{
			var versionCheck = WebService.IsValidLibraryVersion();

			if (!versionCheck.Item1)
				return versionCheck;

			var result = new Tuple<bool, ErrorCode>(true, ErrorCode.I0001);

			// Every selected record is still sent for deletion after a failure; with no selection
			// the result stays I0001 and Files becomes a copy of viewLists.
			foreach (var item in selectedItems)
			{
				var deleteResult = WebService.DeleteRecord(item.FileId);
				if (result.Item1)
					result = deleteResult;
			}

			if (result.Item1)
				Files.Value = new ObservableCollection<FileInfoViewModel>(viewLists
					.Where(file => !selectedItems.Contains(file)).ToList());

			return result;
		}

		public Tuple<bool, ErrorCode> Execute()
		{
			// Checked before any server call; equal dates pass.
			if (TimeTo.Value < TimeFrom.Value)
				return new Tuple<bool, ErrorCode>(false, ErrorCode.E0002);

			var versionCheck = WebService.IsValidLibraryVersion();

			if (!versionCheck.Item1)
				return versionCheck;

			// The upper bound is TimeTo plus one day, e.g. a TimeTo on day D is sent as day D+1 at
			// the same time of day.
			var files = WebService.GetRecords(Information.Client.Value, TimeFrom.Value, TimeTo.Value.AddDays(1));

			if (files == null)
			{
				Files.Value = new ObservableCollection<FileInfoViewModel>();
				return new Tuple<bool, ErrorCode>(false, ErrorCode.E0000);
			}

			Files.Value = new ObservableCollection<FileInfoViewModel>(files);

			return new Tuple<bool, ErrorCode>(true, ErrorCode.I0000);
		}

		public Tuple<bool, ErrorCode> Detail(IEnumerable<FileInfoViewModel> selectedItems)
		{
			var versionCheck = WebService.IsValidLibraryVersion();

			if (!versionCheck.Item1)
				return versionCheck;

			File.Value = selectedItems.FirstOrDefault();

			if (File.Value == null)
				return new Tuple<bool, ErrorCode>(false, ErrorCode.E0000);

			var result = WebService.GetDownloadTimeDetailsResult(File.Value.FileId);

			// On a null reply Details keeps its previous contents.
			if (result == null)
				return new Tuple<bool, ErrorCode>(false, ErrorCode.E0000);

			Details.Value = new ObservableCollection<DownloadTimesDetail>(result);

			return new Tuple<bool, ErrorCode>(true, ErrorCode.I0000);
		}

		internal void LanguageChange()
		{
			TimeFrom.LanguageChange();
			TimeTo.LanguageChange();
		}
		#endregion
	}
}
