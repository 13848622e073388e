/*
 * Rule condition that holds when the targeted OTP part supports Lapis. For OTP builds it first
 * uses the OTP id from the coder settings; otherwise it uses the bin file's chip, where a mask
 * chip gives false.
 */
using Quaneno.Bin.Core;

namespace Quaneno.Bin.Html.RuleCondition.details {
	/// <summary>
	/// Target the OTP and support Lapis.
	/// </summary>
	internal class TargetOtpLapis : AbstractRuleCondition {
		private readonly ConfigData _config;

		public TargetOtpLapis( ConfigData config ) {
			_config = config;
		}

		public override bool True( Quaneno.Bin.Html.IGetOptionable target, IBinFileWrap binfile ) {
			if (_config.BuildType == BuildType.Otp &&
				_config.NYCoderSetting != null &&
				_config.NYCoderSetting.OtpId.HasValue ) {
				return Quaneno.Core.OtpManager.GetBody(_config.NYCoderSetting.OtpId.Value).Lapis;
			}

			// Coder settings without a usable OTP id, or in a non-OTP build, give false without
			// consulting the chip.
			if (_config.NYCoderSetting != null)
				return false;

			Chip chip = binfile.GetChip();
			if (chip.IsMaskChip)
				return false;
			else
				return Quaneno.Core.OtpManager.GetBody(chip.OtpPN).Lapis;
		}
	}
}
