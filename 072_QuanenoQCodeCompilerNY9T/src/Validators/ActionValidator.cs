/*
 * Checks the program's action I/O section in order: option conflicts with the option section, pins
 * against the chip body and its direct-output pins, and each config against a naming-dependent
 * policy and the available action files. VDX pins are checked last, and only when configs exist.
 * Problems are added to the IErrorCollect and checking continues, so one run can report many
 * problems. The option, IO-info, action, file and VDX services all come from the program context's
 * service provider.
 */
using Quaneno.QCode.Compiler.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
	internal class ActionValidator : INY9TValidator
	{
		public void Validate(IErrorCollect ec, QCodeProgram prog)
		{
			var aio = prog.AioSection;

			validateOptions(ec, aio, prog.Option);
			validatePins(ec, aio.Pins, prog.Context.ServiceProvider);
			validateConfigs(ec, aio.Configs, prog.Context.ServiceProvider);

			if (aio.Configs.Any())
			{ 
				// VDX 設定があるので VDX チェック.
				validateVdx(ec, prog.Context.ServiceProvider);
			}
		}

		private void validateOptions(IErrorCollect ec, ActionIoModel aio, NY9T.Model.QCodeOption option)
		{
			QCodeAioOption aioSleepTime;
			// An AIO sleep time and an option-section standby mode may not both be set. The error
			// is added at both locations, each naming the other option.
			if (aio.Options.TryGetValue(OptionId.SleepTime, out aioSleepTime) && option.IsOptionSet(OptionId.StandbyMode))
			{
				ec.Add(aioSleepTime.Location, QCodeErrorId.OptionIsAlreadyDefinedInOptionSectionError, OptionId.SleepTime.QcText(), OptionId.StandbyMode.QcText());
				ec.Add(option.Locations[OptionId.StandbyMode], QCodeErrorId.OptionIsAlreadyDefinedInOptionSectionError, OptionId.StandbyMode.QcText(), OptionId.SleepTime.QcText());
			}

			QCodeAioOption aioResendTime;
			// Same pairing rule for the AIO resend time against the option-section resend count.
			if (aio.Options.TryGetValue(OptionId.ResendTime, out aioResendTime) && option.IsOptionSet(OptionId.ResendCount))
			{
				ec.Add(aioResendTime.Location, QCodeErrorId.OptionIsAlreadyDefinedInOptionSectionError, OptionId.ResendTime.QcText(), OptionId.ResendCount.QcText());
				ec.Add(option.Locations[OptionId.ResendCount], QCodeErrorId.OptionIsAlreadyDefinedInOptionSectionError, OptionId.ResendCount.QcText(), OptionId.ResendTime.QcText());
			}

			// aioResendTime is set only when TryGetValue above found the option, so the range
			// checks run only if the AIO section gives a resend time.
			if (aioResendTime != null)
			{
				var v = (int)aioResendTime.Value;
				if (v < 20 || v > 150)
				{
					ec.Add(aioResendTime.Location, QCodeErrorId.OutOfRangeResendTimeError);
				}
				// The two ranges overlap: 30 passes the range check but draws the warning, 10
				// draws both the error and the warning, and 100 draws neither.
				if (v >= 4 && v <= 60)
				{ 
				    ec.Add(aioResendTime.Location, QCodeWarningId.RoughResendTimeWarning);
				}
			}
		}

		private void validatePins(IErrorCollect ec, IEnumerable<PinModel> pins, IServiceProvider provider)
		{
			var optionService = provider.GetService<IOptionService>();

			// The pin checks need a mask ROM body from the option service. Without one, none of
			// the checks below run, including the duplicate check.
			if (optionService.Body == null)
			{
				return;
			}

		    if (!(optionService.Body as IMicronMaskRom != null))
		    {
		        return;
		    }

			// A non-empty list holding a single pin is reported once, at that pin. An empty list
			// passes.
			if (pins.Any() && pins.Count() < 2)
			{
				ec.Add(pins.First().Location, QCodeErrorId.MiconActionPinsLengthError);
			}

			var body = optionService.Body as IMicronMaskRom;
			foreach (var pin in pins)
			{
				// Each pin must exist on the chip body with the same port and feet, and must also
				// be a direct-output pin. A pin that fails the first test is not tested against
				// the second.
				if (body.Pins.FirstOrDefault(p => p.Port == pin.Name.Port && p.Feet == pin.Name.Feet) == null)
				{
                    ec.Add(pin.Location, QCodeErrorId.PinDefinedInActionIoSectionErrorInNY9TIsNotSupportPin, pin.Name.ToString());
					continue;
				}

				var io = provider.GetService<INY9TIoInfo>();

				if (!io.DirectOutputPins.Any(p => p.Port == pin.Name.Port && p.Feet == pin.Name.Feet))
				{
					ec.Add(pin.Location, QCodeErrorId.PinDefinedInActionIoSectionErrorInNY9TIsNotDirectOutputPin, pin.Name.ToString());
					continue;
				}
			}

			// Pins are grouped by Name, and every member of a repeated group is reported. For
			// example, three uses of one pin give three errors.
			var dups = pins.GroupBy(x => x.Name).Where(g => g.Count() > 1).SelectMany(y => y);
			foreach (var dup in dups)
			{
				ec.Add(dup.Location, QCodeErrorId.PinIsSetMoreOneInActionIOError, dup.Name.ToString());
			}
		}

		private void validateConfigs(IErrorCollect ec, List<QCodeAioConfig> configs, IServiceContainer provider)
		{
			var actionSrv = provider.GetService<NY9T.Services.IActionService>();
			var fileSrv = provider.GetService<IVioFileService>();
		    // Labels such as svio1 or MVIO12, in any case, count as old naming. The legacy policy
		    // applies only when every config uses it.
		    var oldnaming = new Regex("^(s|m)vio\\d+$", RegexOptions.IgnoreCase);

		    IValidatePolicy policy;
		    if (configs.All(c => oldnaming.IsMatch(c.Label)))
		    {
		        policy = new LegacyValidatePolicy(actionSrv);
		    }
            else
		    {
		        policy = new ResonableValidatePolicy(actionSrv);
		    }

			foreach (var config in configs)
			{
				// The policy runs first, and the label checks below still run even if the policy
				// reported errors.
				policy.Validate(ec, config);

				// ラベルの検査
				foreach (var item in config.Items.Where(p => p.HasOutput()))
				{
					// The item's text must have the form FILE.SIG and resolve to a label in a
					// known VIO file.
					if (!checkTarget(item.ToString(), fileSrv))
					{  // 動作ファイル中に指定されたラベルがない 
						ec.Add(item.Location, QCodeErrorId.MissingActionFileError, item.ToString());
					}
				}

				// ラベルが1つも指定されていない場合は警告
				if (config.Items.All(item => !item.HasOutput()))
				{
					// 入出力.AIOセクション_アクション定義_設定1_ラベルの記述なし
					ec.Add(config.Location, QCodeErrorId.NoLabelInAioWarning);
				}
			}
		}

        /// <summary>
        /// For single configs, allows at most one item. For multi configs, warns below two items
        /// and reports an error above the service's pin count, passing that count to the message.
        /// </summary>
        private class LegacyValidatePolicy : IValidatePolicy
	    {
	        private IActionService _service;

	        public LegacyValidatePolicy(IActionService service)
	        {
	            _service = service;
	        }

            public void Validate(IErrorCollect ec, QCodeAioConfig config)
            {
                if (_service.IsSingle(config) && config.Items.Count > 1)
                {
                    ec.Add(config.Location, QCodeErrorId.ActionIOItemError, 1);
                }

                if (_service.IsMulti(config))
                {
                    if (config.Items.Count < 2)
                    {
                        ec.Add(config.Location, QCodeErrorId.ActionConfigMultiButShort1LineAloneWarning);
                    }

                    if (config.Items.Count > _service.Pins.Count())
                    {
                        ec.Add(config.Location, QCodeErrorId.ActionIOItemError, _service.Pins.Count());
                    }
                }
            }
	    }

        /// <summary>
        /// Multi configs must have exactly as many items as the service has pins. Single configs
        /// are not checked here.
        /// </summary>
        private class ResonableValidatePolicy : IValidatePolicy
        {
            private IActionService _service;

            public ResonableValidatePolicy(IActionService service)
            {
                _service = service;
            }

            public void Validate(IErrorCollect ec, QCodeAioConfig config)
            {
                if (_service.IsMulti(config) && config.Items.Count != _service.Pins.Count())
                {
                    ec.Add(config.Location, QCodeErrorId.MismatchPinAndRowCountInMultiModeError, _service.Pins.Count());
                }
            }
        }

        /// <summary>
        /// Lets validateConfigs choose legacy or current rules once and apply them to every config.
        /// </summary>
        private interface IValidatePolicy
        {
            void Validate(IErrorCollect ec, QCodeAioConfig config);
        }

		/// <summary>
		/// Accepts only FILE.SIG with word characters on each side. The file is found by a
		/// case-insensitive name match among all VIO files, and SIG may match either a label's
		/// Label or its Name. For example, "door.open" passes if file door has a label or name
		/// open.
		/// </summary>
		private bool checkTarget(string actionLabel, IVioFileService files)
		{
			var r = new Regex(@"^(?<FILE>\w+)\.(?<SIG>\w+)$");
			var m = r.Match(actionLabel);
			if (!m.Success)
			{
				return false;
			}

			var t = files.AllVioFiles.FirstOrDefault(kvp => string.Compare(m.Groups["FILE"].Value, kvp.Item1, ignoreCase: true) == 0);
			if (t == null)
			{
				return false;
			}

			var file = t.Item2;
			var sigLabel = m.Groups["SIG"].Value;
			return file.Labels.Any(l => string.Compare(sigLabel, l.Label, ignoreCase: true) == 0 || string.Compare(sigLabel, l.Name, ignoreCase: true) == 0);
		}

		/// <summary>
		/// Any VDX pin at all produces exactly one error, placed at the signal location with the
		/// smallest start line across all VDX pins.
		/// </summary>
		private void validateVdx(IErrorCollect ec, IServiceProvider provider)
		{
			var vdx = provider.GetService<IVdxService>();
			if (!vdx.VdxPins.Any())
			{
				return;
			}

			var locs = new List<ITextLocation>();
			foreach (var v in vdx.VdxPins)
			{
				locs.AddRange(vdx.SignalsOnPin(v).Select(kvp => kvp.Item2));
			}

			var first = locs.OrderBy(loc => loc.StartLine).First();
			ec.Add(first, QCodeErrorId.MicroLink2DidNotFoundError);
		}
	}
}
