/*
 * Checks that the model's pin mapping and picture types match its colour scheme, and that no
 * picture goes over the scheme's resolution limit. A failure sets result.Ok to false, writes a
 * message and makes Execute return false. Success sets Ok to true.
 */
using System;
using Quaneno.Core;
using System.Linq;
using Quaneno.QFan.Converter.Services;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps
{
	class ModelValidator : IConvertStep
	{
		public int ProgressFactor
		{
			get { return 1; }
		}

		public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
		{
			QFanModel model = ServiceProviderHelper.GetService<IConvertConfig>(provider).Model;

			progress.ProgressChange(0);

			// 檢查colorscheme與pinmapping呼應。
			if(model.ColorScheme == ColorScheme.IXBEZO_MONO)
			{
				validateMono(provider, model, result);
			} else {
				validateColor(provider, model, result);
			}
			// The type checks only clear Ok when they fail, so this line reads their outcome.
			if(result.Ok == false) return false;

			int maxResolution = 512;
			int minResolution = 100;
			// RGB27 lowers the upper limit from 512 to 128. A picture of resolution 200 therefore
			// fails with "Picture resolution must be 100 ~ 128".
			if (model.ColorScheme == ColorScheme.IXBEZO_RGB27) {
				maxResolution = 128;
			}

			// 檢查畫面解析度
			if(model.Pictures.Any(pic => pic.Resolution > maxResolution)) {
				result.Ok = false;
				result.Message = string.Format("Picture resolution must be {0} ~ {1}", minResolution, maxResolution);
				return false;
			}

			progress.ProgressChange(100);
			result.Ok = true;
			return true;

		}

		private void validateMono(IServiceProvider provider, QFanModel model, ConvertResult result)
		{
			if (!(model.PinMapping is MonoPinMapping)) {
				result.Ok = false;
				result.Message = "PinMapping is incorrect!";
				return;
			}

			// An empty picture list passes this check, and any picture that is not mono fails it.
			if(model.Pictures.Any(pic => (pic is MonoPicture) == false)) {
				result.Ok = false;
				result.Message = "Picture content incorrect!";
				return;
			}
		}

		private void validateColor(IServiceProvider provider, QFanModel model, ConvertResult result)
		{
			if (!(model.PinMapping is ColorLedPinMapping)) {
				result.Ok = false;
				result.Message = "PinMapping is incorrect!";
				return;
			}

			if(model.Pictures.Any(pic => (pic is ColorPicture) == false)) {
				result.Ok = false;
				result.Message = "Picture content incorrect!";
				return;
			}
		}
	}
}
