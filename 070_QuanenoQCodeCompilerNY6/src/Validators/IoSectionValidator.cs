/*
 * Runs a fixed list of rules over a program's NY6 I/O pin mapping, and each rule reports its
 * problems into the shared error collector. A program whose mapping is of another type is skipped
 * without any errors. The rules run in list order and none of them stops the others, so one bad
 * pin can produce errors from several rules.
 */
using System;
using System.Collections.Generic;

using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
	class IoSectionValidator : INy6Validator
	{
		public void Validate(IErrorCollect ec, QCodeProgram prog)
		{
			if (!(prog.IOPinMapping is NY6IoSetting))
			{
				return;
			}

			var info = prog.IOPinMapping as NY6IoSetting;
			// Fresh rule instances are built on every call, because PinUsageValidateRule gathers
			// usages into a field and reusing it would mix the pins of different programs.
			var rule = new List<IIoValidatorRule>
			{
				new NotExistPinValidateRule(prog.Option.Body as Quaneno.Core.IMicronMaskRom),
				new PinOptionValidateRule(prog.Option.Body as Quaneno.Core.IMicronMaskRom),
				new EmptyMatrixValidatorRule(),
				new PinUsageValidateRule(prog.Context.ServiceProvider),
				new MatrixInputPinsValidateRule()
			};

			foreach (var r in rule)
			{
				r.Apply(info, ec);
			}
		}

		private Quaneno.Core.ITextLocation getPinLocation(NY6IoSetting ioSetting, QCode.PinName pin)
		{
			getPinStatementNode(ioSetting, pin);

			return Syntax.Location.NO_LOCATION;
		}

		/// <summary>
		/// Picks a pin's statement type by offsetting from the port's pin-0 member by Feet, so P1
		/// with Feet 3 gives IOPIN_P1_0 + 3. Any port other than P0 to P5 throws.
		/// </summary>
		private Syntax.IElement getPinStatementNode(NY6IoSetting ioSetting, QCode.PinName pin)
		{
			switch (pin.Port)
			{
				case Quaneno.Core.MicronPort.P0: return ioSetting.GetStatementNodes(NY6IoStatementType.IOPIN_P0_0 + pin.Feet);
				case Quaneno.Core.MicronPort.P1: return ioSetting.GetStatementNodes(NY6IoStatementType.IOPIN_P1_0 + pin.Feet);
				case Quaneno.Core.MicronPort.P2: return ioSetting.GetStatementNodes(NY6IoStatementType.IOPIN_P2_0 + pin.Feet);
				case Quaneno.Core.MicronPort.P3: return ioSetting.GetStatementNodes(NY6IoStatementType.IOPIN_P3_0 + pin.Feet);
				case Quaneno.Core.MicronPort.P4: return ioSetting.GetStatementNodes(NY6IoStatementType.IOPIN_P4_0 + pin.Feet);
				case Quaneno.Core.MicronPort.P5: return ioSetting.GetStatementNodes(NY6IoStatementType.IOPIN_P5_0 + pin.Feet);

				default: throw new ArgumentException("unknown port");
			}
		}
	}
}
