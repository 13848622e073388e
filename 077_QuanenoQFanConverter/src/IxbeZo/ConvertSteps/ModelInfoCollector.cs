/*
 * Numbers the model's pictures and circle-stepping actions before code generation, and copies the
 * model resolution onto each colour picture. Both numberings start at 1 in list order.
 */
using System;
using Quaneno.Core;
using System.Linq;
using Quaneno.QFan.Converter.Services;
using Quaneno.QFan.Converter.IxbeZo.ConvertSteps.Converters;

namespace Quaneno.QFan.Converter.IxbeZo.ConvertSteps
{
	class ModelInfoCollector : IConvertStep
	{
		public int ProgressFactor
		{
			get { return 1; }
		}

		public bool Execute(IServiceProvider provider, IProgressHandler progress, ConvertResult result)
		{
			IConvertConfig config = ServiceProviderHelper.GetService<IConvertConfig>(provider);

			collectPictures(config.Model);
			progress.ProgressChange(50);

			collectCircleStepping(config.Model);
			progress.ProgressChange(100);

			return true;
		}

		private void collectPictures(QFanModel model)
		{
			int id = 1;
			model.Pictures.ForEach(pic => pic.Id = id++);
			// Mono pictures keep their own resolution, because only ColorPicture entries are
			// overwritten.
			model.Pictures.Where(pic => pic is ColorPicture).Select(pic => pic as ColorPicture).ToList().ForEach(pic => pic.Resolution = model.Resolution);
		}

		private void collectCircleStepping(QFanModel model)
		{
			// The actions of every sentence are flattened in table order, so ids run across
			// sentences: two sentences with two circle actions each give 1, 2, 3, 4.
			var allActions = model.ActionTable.SelectMany(sentence => sentence);

			int id = 1;
			foreach (var circleAction in allActions.OfType<CircleSteppingAction>()) {
				circleAction.Id = id++;
			}
		}
	}
}
