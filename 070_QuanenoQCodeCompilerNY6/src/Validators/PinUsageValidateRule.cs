/*
 * Finds pins claimed by more than one role and reports each clash. Apply first gathers every usage
 * into a dictionary keyed by pin: special pins from reserved options, then direct input and output
 * pins, then matrix input and output pins. Only after that does it check the dictionary, so
 * gathering must finish before doValidate runs. The two overloads differ only in how direct and
 * matrix pins are read. The dictionary is never cleared, so one instance should check a single
 * setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quaneno.Core;
using Quaneno.QCode.Syntax;

using Quaneno.QCode.Compiler.NY6;
using Quaneno.QCode.Compiler.NY6.Services;
using Quaneno.QCode.Compiler.NY6.IOPinMappings;
using INode = Quaneno.QCode.Syntax.INode;

namespace Quaneno.QCode.Compiler.NY6.Validators
{
	internal class PinUsageValidateRule : IIoValidatorRule, IIoPinValidatorRule
	{
		class UsageData
		{
			public QCode.SpecialUsage Usage;
			public ITextLocation Location;
		}

		/// <summary>
		/// Walks a matrix statement and collects its pins. In each assignment whose expression is a
		/// binary operator, pins in the first operand's array count as inputs and pins in the last
		/// operand's array count as outputs. Operands that are not arrays, and elements that are
		/// not pin tokens, are ignored.
		/// </summary>
		class MatrixVisitor : QCodeSyntaxWalker
		{
			public List<PinToken> InputPins = new List<PinToken>();
			public List<PinToken> OutputPins = new List<PinToken>();

			public override void AcceptNode(INode node)
			{
				if (node is ExpressionAssignStatement)
				{
					var oper = (node as ExpressionAssignStatement).Expression as BinaryOperatorExpression;

					var arg1 = oper.Expressions.First() as ArrayExpression;
					var arg2 = oper.Expressions.Last() as ArrayExpression;

					if (arg1 != null)
					{
						var tokens = arg1.Expressions.OfType<PrimitiveExpression>().Select(expr => expr.InnerToken);
						InputPins.AddRange(tokens.OfType<PinToken>());
					}

					if (arg2 != null)
					{
						var tokens = arg2.Expressions.OfType<PrimitiveExpression>().Select(expr => expr.InnerToken);
						OutputPins.AddRange(tokens.OfType<PinToken>());
					}
				}
			}
		}

		IServiceProvider provider;
		Dictionary<PinName, List<UsageData>> usageItems = new Dictionary<PinName, List<UsageData>>();

		public PinUsageValidateRule(IServiceProvider provider)
		{
			this.provider = provider;
		}

		public void Apply(NY6IoSetting setting, IErrorCollect ec)
		{
			collectSpecialPins(setting);
			collectDirectPins(setting);
			collectMatrixPins(setting);

			doValidate(setting, ec);
		}

		public void Apply(NY6IoPinSetting setting, IErrorCollect ec)
		{
			collectSpecialPins(setting);
			collectDirectPins(setting);
			collectMatrixPins(setting);

			doValidate(setting, ec);
		}

		/// <summary>
		/// Each usage of a clashing pin gets its own EC0073, naming the pin and the texts of the
		/// other usages joined with " / ". Example: a pin used as direct input and as matrix input
		/// gives two errors, the first listing the matrix input text and the second the direct
		/// input text. The HashSet collapses repeated names, and != compares references, so two
		/// identical usages still list each other.
		/// </summary>
		private void doValidate(INY6IoInfo ioinfo, IErrorCollect ec)
		{
			foreach (var pin in usageItems.Keys)
			{
				if (usageItems[pin].Count() > 1)
				{
					foreach (var usage in usageItems[pin])
					{
						var usageNames = new HashSet<string>(
							usageItems[pin]
								.Where(item => item != usage)
								.Select(u => u.Usage.GetText())
							);

						string other = string.Join(" / ", usageNames);

						ec.Add(
							usage.Location,
							QCodeErrorId.EC0073,
							pin.ToString(),
							other);
					}
				}
			}
		}

		private void collectSpecialPins(INY6IoInfo ioinfo)
		{
			foreach (var item in ioinfo.ReservedPins)
			{
				// Item2 is the pin and Item1 is its usage. The location comes from the option that
				// reserved the pin.
				safeAddUsage(item.Item2, item.Item1, findOptionLocation(item.Item1));
			}
		}

		private void collectDirectPins(NY6IoPinSetting ioinfo)
		{
			var node = ioinfo.GetStatementNodes(NY6IoStatementType.IOPIN_INPUT_MODES);

			foreach (var pin in ioinfo.DirectInputPins)
			{
				safeAddUsage(
					pin.Name,
					NY6SpecialUsage.DIRECT_INPUT,
					node == null ? Location.NO_LOCATION : node.Location);
			}

			node = ioinfo.GetStatementNodes(NY6IoStatementType.IOPIN_OUTPUT_MODES);

			foreach (var pin in ioinfo.OutputPins)
			{
				safeAddUsage(
					pin.Name,
					NY6SpecialUsage.DIRECT_OUTPUT,
					node == null ? Location.NO_LOCATION : node.Location);
			}
		}

		private void collectDirectPins(NY6IoSetting ioinfo)
		{
			foreach (var iosetting in ioinfo.Settings)
			{
				var pin = iosetting.Item1;
				var setting = iosetting.Item2;

				var node = ioinfo.GetStatementNodes(pin.GetIoStatementType());

				// Any mode other than Input is counted as a direct output.
				if (setting.Mode == QCode.PinMode.Input)
				{
					safeAddUsage(
						pin,
						NY6SpecialUsage.DIRECT_INPUT,
						node.Location);
				}
				else
				{
					safeAddUsage(
						pin,
						NY6SpecialUsage.DIRECT_OUTPUT,
						node.Location);
				}
			}
		}

		private void collectMatrixPins(NY6IoPinSetting ioinfo)
		{
			var inputPins = new List<PinName>();
			var outputPins = new List<PinName>();

			// Each matrix pair puts its first pin in outputs, unless that pin is GND, and its
			// second pin in inputs. The Contains checks keep each pin at most once per list, so a
			// pin gets at most one matrix input entry and one matrix output entry, both at the
			// matrix statement.
			foreach (var pin in ioinfo.MatrixPins)
			{
				var i = pin.Item1;
				var o = pin.Item2;

				if (i != QCode.PinName.GND && !outputPins.Contains(i))
				{
					outputPins.Add(i);
				}

				if (!inputPins.Contains(o))
				{
					inputPins.Add(o);
				}
			}

			var node = ioinfo.GetStatementNodes(NY6IoStatementType.IOPIN_MATRIX);

			foreach (var pin in inputPins)
			{
				safeAddUsage(
					pin,
					NY6SpecialUsage.MATRIX_INPUT,
					node == null ? Location.NO_LOCATION : node.Location);
			}

			foreach (var pin in outputPins)
			{
				safeAddUsage(
					pin,
					NY6SpecialUsage.MATRIX_OUTPUT,
					node == null ? Location.NO_LOCATION : node.Location);
			}
		}

		private void collectMatrixPins(NY6IoSetting ioinfo)
		{
			var node = ioinfo.GetStatementNodes(NY6IoStatementType.IO_MATRIX);

			if (node == null)
			{
				return;
			}

			var visitor = new MatrixVisitor();
			node.Accept(visitor);

			// Unlike the other overload, each pin token found adds its own entry at that token's
			// location, and repeats are not merged.
			foreach (var pin in visitor.InputPins)
			{
				safeAddUsage(
					PinName.Get(pin.Port, pin.Feet),
					NY6SpecialUsage.MATRIX_INPUT,
					pin.Location);
			}

			foreach (var pin in visitor.OutputPins)
			{
				safeAddUsage(
					PinName.Get(pin.Port, pin.Feet),
					NY6SpecialUsage.MATRIX_OUTPUT,
					pin.Location);
			}
		}

		private void safeAddUsage(PinName pin, SpecialUsage usage, ITextLocation location)
		{
			if (!usageItems.ContainsKey(pin))
			{
				usageItems[pin] = new List<UsageData>();
			}

			usageItems[pin].Add(new UsageData() { Usage = usage, Location = location });
		}

		/// <summary>
		/// Maps a special usage to the location of the option behind it. IR_RX prefers IK_IRRX when
		/// it is set, otherwise IK_P76. RESET prefers RE_P77, otherwise RE_RESET. SC_IR_DATA and
		/// SC_SPI_DATA share SC_SPIDATA, and the four SPI usages share RFC_SPIALL. Any usage not
		/// listed gets NO_LOCATION.
		/// </summary>
		private ITextLocation findOptionLocation(SpecialUsage usage)
		{
			var options = provider.GetService<IOptionService>();

			if (usage == NY6SpecialUsage.IR_RX)
			{
				if (options.IsOptionSet(OptionId.IK_IRRX))
				{
					return options.GetLocation(OptionId.IK_IRRX);
				}
				else
				{
					return options.GetLocation(OptionId.IK_P76);
				}
			}
			if (usage == NY6SpecialUsage.IR_TX)
			{
				return options.GetLocation(OptionId.IK_P76);
			}
			if (usage == NY6SpecialUsage.RESET)
			{
				if (options.IsOptionSet(OptionId.RE_P77))
				{
					return options.GetLocation(OptionId.RE_P77);
				}
				else
				{
					return options.GetLocation(OptionId.RE_RESET);
				}
			}
			if (usage == NY6SpecialUsage.RFC_CX)
			{
				return options.GetLocation(OptionId.RFC_CX);
			}
			if (usage == NY6SpecialUsage.RFC_RR)
			{
				return options.GetLocation(OptionId.RFC_RR);
			}
			if (usage == NY6SpecialUsage.RFC_RS)
			{
				return options.GetLocation(OptionId.RFC_RS);
			}
			if (usage == NY6SpecialUsage.SC_IR_DATA || usage == NY6SpecialUsage.SC_SPI_DATA)
			{
				return options.GetLocation(OptionId.SC_SPIDATA);
			}
			if (usage == NY6SpecialUsage.SC_SPI_CLOCK)
			{
				return options.GetLocation(OptionId.SC_SPICLK);
			}
			if (usage == NY6SpecialUsage.SPI_CLK || usage == NY6SpecialUsage.SPI_CSB || usage == NY6SpecialUsage.SPI_DATA0 || usage == NY6SpecialUsage.SPI_DATA1)
			{
				return options.GetLocation(OptionId.RFC_SPIALL);
			}
			return Syntax.Location.NO_LOCATION;
		}
	}
}
