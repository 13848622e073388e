/*
 * Holds the three text fields of a password change, each a BaseOption starting empty; Clear resets
 * them and LanguageChange refreshes their texts.
 */
namespace Quaneno.OTP_Writing_Times.Core
{
	public class Password : NotifyData
	{
		public BaseOption<string> CurrentPassword { get; }

		public BaseOption<string> NewPassword { get; }

		public BaseOption<string> ConfirmNewPassword { get; }

		internal Password()
		{
			CurrentPassword = new BaseOption<string>(string.Empty, true);
			NewPassword = new BaseOption<string>(string.Empty, true);
			ConfirmNewPassword = new BaseOption<string>(string.Empty, true);
		}

		public void Clear()
		{
			// Assigning an empty string to an already empty field raises no event.
			CurrentPassword.Value = string.Empty;
			NewPassword.Value = string.Empty;
			ConfirmNewPassword.Value = string.Empty;
		}

		internal virtual void LanguageChange()
		{
			CurrentPassword.LanguageChange();
			NewPassword.LanguageChange();
			ConfirmNewPassword.LanguageChange();
		}
	}
}
