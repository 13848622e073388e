/*
 * Holds the signed-in account: the client name and password options, the server's User record and
 * the permission flags derived from it, plus the password-change fields inherited from Password.
 * The constructor prefills name and password from the current user's registry, IsValidUser checks
 * them with the server and saves them back on success, and ChangePassword replaces the stored
 * User. Every User assignment raises PropertyChanged for the three permission properties so bound
 * views refresh.
 */
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.OTP_Writing_Times.Core.Rules;
using Quaneno.OTP_Writing_Times.Core.Service;
using Quaneno.Web.Core;
using Quaneno.Windows;
using System;

namespace Quaneno.OTP_Writing_Times.Core
{
	public class ClientInformation : Password
	{
		#region variable
		private User _user;
		#endregion

		#region property
		protected internal User User
		{
			get
			{
				return _user;
			}

			private set
			{
				_user = value;
				OnPropertyChanged(nameof(IsSuperUser));
				OnPropertyChanged(nameof(IsSupportRoyalty));
				OnPropertyChanged(nameof(IsSupportCreateUser));
			}
		}

		public RuleOption<string> Client { get; }

		public RuleOption<string> Password { get; }

		internal bool IsEnable { get { return User?.IsEnable ?? false; } }

		internal string Remark { get { return User?.Remark ?? string.Empty; } }

		internal string MasterUserName { get { return User?.MasterUserName ?? string.Empty; } }

		public bool IsResetPassword { get { return User?.IsResetPassword ?? false; } }

		/// <summary>
		/// MinValue when no user is loaded; ChangePassword sends this as the account's create date.
		/// </summary>
		internal DateTime CreateDate { get { return User?.CreateDate ?? DateTime.MinValue; } }

		/// <summary>
		/// Permission bits: 1 for IsSuperUser, 2 for IsSupportRoyalty, 4 for IsSupportCreateUser,
		/// the last counted only when the super-user bit is clear; e.g. Permissions 5 gives
		/// IsSuperUser true and IsSupportCreateUser false, while 6 makes both IsSupportRoyalty and
		/// IsSupportCreateUser true.
		/// </summary>
		public bool IsSuperUser
		{
			get
			{
				bool thereIsUser = User != null;
				return thereIsUser ? (User.Permissions & 1) != 0 : false;
			}
		}

		public bool IsSupportRoyalty
		{
			get
			{
				bool thereIsUser = User != null;
				return thereIsUser ? (User.Permissions & 2) != 0 : false;
			}
		}

		public bool IsSupportCreateUser
		{
			get
			{
				bool thereIsUser = User != null;
				return thereIsUser ? !IsSuperUser && (User.Permissions & 4) != 0 : false;
			}
		}

		public RuleOption<string> ProductApplication { get; }
		#endregion

		#region public mehtod
		public Tuple<bool, ErrorCode> IsValidUser()
		{
			// Cleared first so a failed check leaves no user and every permission flag reads
			// false.
			User = null;
			var versionCheck = WebService.IsValidLibraryVersion();

			if (!versionCheck.Item1)
				return versionCheck;

			var result = WebService.GetUser(Client.Value, ProtectService.ServerProtect(Password.Value));

			if (result.Item1)
			{
				User = result.Item3.User;
				// The name is stored as given and the password through ProtectService.Protect; the
				// constructor reads both back.
				Registry.SetValue(RegistryLocation.HKCU, "Software\\Quaneno\\OTP_Writing-Times", "User", Client.Value);
				Registry.SetValue(RegistryLocation.HKCU, "Software\\Quaneno\\OTP_Writing-Times", "Password", ProtectService.Protect(Password.Value));
			}

			return new Tuple<bool, ErrorCode>(result.Item1, result.Item2);
		}

		public void Copy(ClientInformation information)
		{
			Client.Value = information.Client.Value;
			Password.Value = information.Password.Value;
			User = information.User;
		}
		#endregion

		internal ClientInformation(RulesTable ruleTable)
		{
			var user = (string)Registry.GetValue(RegistryLocation.HKCU, "Software\\Quaneno\\OTP_Writing-Times", nameof(User));
			user = user ?? string.Empty;
			// A missing registry value becomes an empty byte array before Unprotect, and a null
			// result becomes an empty string.
			var password = ProtectService.Unprotect((byte[])Registry.GetValue(RegistryLocation.HKCU, "Software\\Quaneno\\OTP_Writing-Times", nameof(Password)) ?? new byte[] { });
			password = password ?? string.Empty;
			Client = new RuleOption<string>(user, true, ItemType.Client, ruleTable);
			Password = new RuleOption<string>(password, true, ItemType.Password, ruleTable);
			ProductApplication = new RuleOption<string>(string.Empty, true, ItemType.ProductApplication, ruleTable);
		}

		internal override void LanguageChange()
		{
			base.LanguageChange();
			Client.LanguageChange();
			Password.LanguageChange();
			ProductApplication.LanguageChange();
		}

		public Tuple<bool, ErrorCode> ChangePassword(bool isResetPassword)
		{
			if (NewPassword.Value != ConfirmNewPassword.Value)
				return new Tuple<bool, ErrorCode>(false, ErrorCode.E000F);

			var result = WebService.UpdatePassword(Client.Value, CreateDate, ProtectService.ServerProtect(CurrentPassword.Value), ProtectService.ServerProtect(NewPassword.Value), isResetPassword);

			if (result.Success)
			{
				User = result.User;
			}

			return new Tuple<bool, ErrorCode>(result.Success, result.Success ? ErrorCode.I0006 : ErrorCode.E0010);
		}
	}
}
