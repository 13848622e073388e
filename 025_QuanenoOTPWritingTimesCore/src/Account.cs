/*
 * Manages the signed-in client's users through the web service: Execute loads them, Remove deletes
 * a selection, and NewClient or EditClient fills the User slot that Add, Edit or EditPassword then
 * sends. Execute and Remove check the library version first and return that result on failure.
 * Edit and EditPassword need EditClient to have run, since they write the server's reply into
 * EditUser.
 */
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Core.Factory;
using Quaneno.OTP_Writing_Times.Core.Rules;
using Quaneno.OTP_Writing_Times.Core.Service;
using Quaneno.Util;
using Quaneno.Web.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Quaneno.OTP_Writing_Times.Core
{
    public class Account
    {
		/// <summary>
		/// The list entry picked by EditClient; it is updated in place when Edit or EditPassword
		/// succeeds.
		/// </summary>
		protected UserViewModel EditUser
		{
			get;
			private set;
		}

		#region property
		public ClientInformation Information { get; }

		public BaseOption<UserViewModel> User { get; } = new BaseOption<UserViewModel>(null, true);

		public BaseOption<ObservableCollection<UserViewModel>> Users { get; } = new BaseOption<ObservableCollection<UserViewModel>>(new ObservableCollection<UserViewModel>(), true);
		#endregion

		#region constructor
		internal Account(ClientInformation information, RulesTable ruleTable)
		{
			Information = information;
		}
		#endregion

		#region public mehtod
		public Tuple<bool, ErrorCode> Execute()
		{
			var versionCheck = WebService.IsValidLibraryVersion();

			if (!versionCheck.Item1)
				return versionCheck;

			var users = WebService.GetUsers(Information.Client.Value);

			// A null reply counts as failure: the list is emptied and E0000 is returned.
			if (users == null)
			{
				Users.Value = new ObservableCollection<UserViewModel>();
				return new Tuple<bool, ErrorCode>(false, ErrorCode.E0000);
			}

			Users.Value = new ObservableCollection<UserViewModel>(users);

			return new Tuple<bool, ErrorCode>(true, ErrorCode.I0000);
		}

		internal void LanguageChange()
		{
		}

		/// <summary>
		/// Deletes each selected user in turn; the first failure, or else the last call's result,
		/// decides whether the view list is filtered and what is returned.
		/// </summary>
		public Tuple<bool, ErrorCode> Remove(IList<UserViewModel> viewLists, IEnumerable<UserViewModel> selectedItems)
		{
			var versionCheck = WebService.IsValidLibraryVersion();

			if (!versionCheck.Item1)
				return versionCheck;

			var result = new Tuple<bool, ErrorCode>(true, ErrorCode.I0003);

			// Every selected item is still sent for deletion after a failure; e.g. with three
			// items where the second fails, the third is deleted too but the list is not filtered.
			// selectedItems is enumerated again below, so it must be re-enumerable.
			foreach (var item in selectedItems)
			{
				var deleteResult = WebService.DeleteUser(item.UserName, item.CreateDate);
				if (result.Item1)
					result = deleteResult;
			}

			// With nothing selected, I0003 stands and Users becomes a copy of viewLists.
			if (result.Item1)
				Users.Value = new ObservableCollection<UserViewModel>(viewLists
					.Where(file => !selectedItems.Contains(file)).ToList());

			return result;
		}

		public Tuple<bool, ErrorCode> EditClient(IEnumerable<UserViewModel> selectedItems)
		{
			EditUser = selectedItems.FirstOrDefault();
			// The return value follows EditUser; User gets a new view-model built from it, and
			// EditUser only changes through the server reply.
			User.Value = EditUser == null ? (UserViewModel)null : new UserViewModel(EditUser);

			if (EditUser != null)
				return new Tuple<bool, ErrorCode>(true, ErrorCode.I0000);

			return new Tuple<bool, ErrorCode>(false, ErrorCode.E0000);
		}

		public void NewClient()
		{
			// New accounts belong to the signed-in client, are enabled, must reset their password
			// and get Permissions bit 4, the bit ClientInformation reads for IsSupportCreateUser.
			User.Value = new UserViewModel(new User
			{
				IsResetPassword = true,
				CreateDate = DateTime.Now,
				IsEnable = true,
				MasterUserName = Information.Client.Value,
				NewPassword = string.Empty,
				Password = string.Empty,
				Permissions = 4,
				Remark = string.Empty,
				UpdatePasswordDate = DateTime.Now,
				UserName = string.Empty
			});
		}

		public Tuple<bool, ErrorCode> Add()
		{
			// Checks run in this order and the first failure returns; lengths are measured on the
			// raw password before ServerProtect.
			if (User.Value.Password != User.Value.ConfirmNewPassword)
				return new Tuple<bool, ErrorCode>(false, ErrorCode.E0011);

			if (User.Value.UserName.Length > 40)
				return new Tuple<bool, ErrorCode>(false, ErrorCode.E0013);

			if (User.Value.Password.Length > 40)
				return new Tuple<bool, ErrorCode>(false, ErrorCode.E0012);

			if (User.Value.Remark.Length > 256)
				return new Tuple<bool, ErrorCode>(false, ErrorCode.E0014);

			var result = WebService.CreateUser(User.Value.MasterUserName
									   , User.Value.UserName
									   , ProtectService.ServerProtect(User.Value.Password)
									   , User.Value.Remark
									   , User.Value.Permissions
									   , User.Value.IsResetPassword);

			if (result.Item1)
			{
				// A new collection is assigned because BaseOption notifies only when the new value
				// is not Equal to the stored one.
				var newUsers = new ObservableCollection<UserViewModel>();

				foreach (var item in Users.Value)
				{
					newUsers.Add(item);
				}

				newUsers.Add(new UserViewModel(result.Item3));

				Users.Value = newUsers;
			}

			return new Tuple<bool, ErrorCode>(result.Item1, result.Item2);
		}

		public Tuple<bool, ErrorCode> Edit()
		{
			if (User.Value.Remark.Length > 256)
				return new Tuple<bool, ErrorCode>(false, ErrorCode.E0014);

			var result = WebService.UpdateUser(User.Value.UserName, User.Value.CreateDate, User.Value.IsEnable, User.Value.Remark, User.Value.Permissions);

			if (result.Item1)
			{
				EditUser.Update(result.Item3);
			}

			return new Tuple<bool, ErrorCode>(result.Item1, result.Item2);
		}

		public Tuple<bool, ErrorCode> EditPassword()
		{
			if (User.Value.NewPassword != User.Value.ConfirmNewPassword)
				return new Tuple<bool, ErrorCode>(false, ErrorCode.E0011);

			if (User.Value.NewPassword.Length > 40)
				return new Tuple<bool, ErrorCode>(false, ErrorCode.E0012);

			var result = WebService.UpdatePassword(User.Value.UserName, User.Value.CreateDate, User.Value.Password, ProtectService.ServerProtect(User.Value.NewPassword), User.Value.IsResetPassword);

			if (result.Success)
			{
				EditUser.Update(result.User);
			}

			// The service's own error code is dropped: success gives I0006 and any failure gives
			// E0000.
			return new Tuple<bool, ErrorCode>(result.Success, result.Success ? ErrorCode.I0006 : ErrorCode.E0000);
		}
		#endregion
	}
}
