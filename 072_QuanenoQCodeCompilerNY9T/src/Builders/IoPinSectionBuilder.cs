/*
 * Compiles an NY9T IO pin section into an NY9TIoPinSetting and attaches it to the program. Build
 * creates a fresh setting in the mapping field. It then passes each statement, keyed by its first
 * reserved word, to a Setup method that writes into that field. It reports an error for each
 * failing assignment and finally stores the setting on the program. Input and output mode lists
 * are parsed by PinSettingSyntaxWalker, which builds one NY9TPinIOSetting per array element
 * through PinSettingCollector. Because every Setup method writes into mapping, they can only run
 * from within Build.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Syntax;
using QCodeErrorId = Quaneno.QCode.Compiler.QCodeErrorId;
using SectionId = Quaneno.QCode.SectionId;
using INode = Quaneno.QCode.Syntax.INode;

namespace Quaneno.QCode.Compiler.NY9T.Builders
{
	internal class IoPinSectionBuilder : NY9TBuilderBase
	{

		protected override void Build(BuildContext context, QCodeProgram prog, Section section)
		{
			// If an MST section already exists, the error is placed on this section's name token,
			// and building still continues.
			if (prog.SectionExists(SectionId.MST) == true)
			{
				var token = section.Children.OfType<SectionNameToken>().First();
				context.AddError(token.Location, QCodeErrorId.DUPLICATED_MST_SECTION);
			}

			// Each Build starts a new setting, so values from a previously built section are not
			// carried into this one.
			mapping = new NY9TIoPinSetting();

			// Assignments go through BuildAssignStatement, which can report errors; other
			// statements go through BuildStatement, which never reports any.
			foreach (var stmt in section.Statements)
			{
				var assign = stmt as ExpressionAssignStatement;
				if (assign != null)
				{
					BuildAssignStatement(context, assign, prog);
				}
				else
				{
					BuildStatement(context, stmt, prog);
				}
			}

			// On NY9T2 a touch count of zero is raised to one. This covers both a missing T63
			// statement and an explicit T63 = 0.
			if ((prog.Option.Body.Id == MaskRomId.NY9T2) && (mapping.RequestedTouchPinCount == 0))
			{
				mapping.RequestTouchPinCount(1);
			}

			prog.IOPinMapping = mapping;
		}

		/// <summary>
		/// The setting keyword is the first reserved word among the statement's direct children. A
		/// statement without one is skipped silently, while an unlisted keyword leaves isSuccess
		/// false and is reported as ILLEGAL_PIN_SETTING.
		/// </summary>
		private void BuildAssignStatement(BuildContext context, ExpressionAssignStatement stmt, QCodeProgram prog)
		{
			var reserved = stmt.Children.OfType<ReservedWordToken>().FirstOrDefault();
			if (reserved is null)
			{
				return;
			}

			bool isSuccess = false;
			switch (reserved.Id)
			{
				case ReservedWordId.DIN: isSuccess = this.SetupDirectInput(prog, stmt); break;
				case ReservedWordId.M88: isSuccess = this.SetupMatrix(prog, stmt); break;
				case ReservedWordId.T63: isSuccess = this.SetupTouch(prog, stmt); break;

				// SetupInputMode and SetupOutputMode always return true, so these two keywords
				// never raise ILLEGAL_PIN_SETTING here.
				case ReservedWordId.T100: isSuccess = this.SetupInputMode(stmt); break;
				case ReservedWordId.T101: isSuccess = this.SetupOutputMode(stmt); break;
				case ReservedWordId.T102: isSuccess = this.SetuptInputPullhighR(prog, stmt); break;
			}

			if (isSuccess == false)
			{
				context.AddError(stmt.Location, QCodeErrorId.ILLEGAL_PIN_SETTING);
			}
		}

		/// <summary>
		/// Only T103 is acted on; any other keyword in a non-assignment statement is ignored
		/// without an error.
		/// </summary>
		private void BuildStatement(BuildContext context, Statement stmt, QCodeProgram prog)
		{
			var reserved = stmt.Children.OfType<ReservedWordToken>().FirstOrDefault();
			if (reserved is null)
			{
				return;
			}

			switch (reserved.Id)
			{
				case ReservedWordId.T103: this.SetuptUseGnd(prog, stmt); break;
			}
		}

		/// <summary>
		/// Only a single numeric literal is accepted, so DIN = 4 requests four direct input pins.
		/// Any other expression form returns false, and the caller then reports the error.
		/// </summary>
		private bool SetupDirectInput(QCodeProgram prog, ExpressionAssignStatement stmt)
		{
			var value = stmt.Expression as PrimitiveExpression;
			if (value is null)
			{
				return false;
			}

			var pinCountToken = value.InnerToken as INumberToken;
			if (pinCountToken is null)
			{
				return false;
			}

			mapping.RequestDirectInputPins(pinCountToken.Value);
			mapping.SetStatementNode(NY9TIoStatementType.IOPIN_DIRECT, stmt);
			return true;
		}

		private bool SetupTouch(QCodeProgram prog, ExpressionAssignStatement stmt)
		{
			var value = stmt.Expression as PrimitiveExpression;
			if (value is null)
			{
				return false;
			}

			var pinCountToken = value.InnerToken as INumberToken;
			if (pinCountToken is null)
			{
				return false;
			}

			mapping.RequestTouchPinCount(pinCountToken.Value);
			mapping.SetStatementNode(NY9TIoStatementType.IOPIN_TOUCH, stmt);
			return true;
		}

		/// <summary>
		/// All collected elements are marked DIRECT_INPUT, which replaces a PWM_OUTPUT usage set by
		/// an IOPIN_PWM keyword.
		/// </summary>
		private bool SetupInputMode(ExpressionAssignStatement stmt)
		{
			var collector = new PinSettingSyntaxWalker();
			stmt.Accept(collector);

			foreach (var item in collector.Settings)
			{
				item.Usage = NY9TSpecialUsage.DIRECT_INPUT;
			}

			mapping.AddInputPinSettings(collector.Settings);
			mapping.SetStatementNode(NY9TIoStatementType.IOPIN_INPUT_MODES, stmt);

			return true;
		}

		/// <summary>
		/// The operands are filtered to primitive expressions before counting, and exactly two must
		/// remain: the scanline count first, then the return count. For example, operands 4 and 8
		/// become RequestMatrixPins(4, 8).
		/// </summary>
		private bool SetupMatrix(QCodeProgram prog, ExpressionAssignStatement stmt)
		{
			var expr = stmt.Expression as BinaryOperatorExpression;
			if (expr is null)
			{
				return false;
			}

			var args = expr.Expressions.OfType<PrimitiveExpression>().ToList();
			if (args.Count != 2)
			{
				return false;
			}

			var scanlineToken = args[0].InnerToken as INumberToken;
			var returnToken = args[1].InnerToken as INumberToken;
			if ((scanlineToken is null) || (returnToken is null))
			{
				return false;
			}

			mapping.RequestMatrixPins(scanlineToken.Value, returnToken.Value);
			mapping.SetStatementNode(NY9TIoStatementType.IOPIN_MATRIX, stmt);
			return true;
		}

		/// <summary>
		/// Only the OHM010 and OHM100 keywords are accepted. A number or any other keyword returns
		/// false and is reported by the caller.
		/// </summary>
		private bool SetuptInputPullhighR(QCodeProgram prog, ExpressionAssignStatement stmt)
		{

			var value = stmt.Expression as PrimitiveExpression;
			if (value is null)
			{
				return false;
			}

			var keyword = value.InnerToken as ReservedWordToken;
			if (keyword is null)
			{
				return false;
			}

			switch (keyword.Id)
			{
				case ReservedWordId.OHM010: mapping.PullHighResistor = PullHighR.OHM10K; break;
				case ReservedWordId.OHM100: mapping.PullHighResistor = PullHighR.OHM100K; break;
				default: return false;
			}
			mapping.SetStatementNode(NY9TIoStatementType.IOPIN_PULL_HIGH_R, stmt);
			return true;
		}

		/// <summary>
		/// Elements marked PWM_OUTPUT by IOPIN_PWM keep that usage; every other element becomes
		/// DIRECT_OUTPUT.
		/// </summary>
		private bool SetupOutputMode(ExpressionAssignStatement stmt)
		{
			var collector = new PinSettingSyntaxWalker();
			stmt.Accept(collector);

			foreach (var item in collector.Settings)
			{
				if (item.Usage != NY9TSpecialUsage.PWM_OUTPUT)
				{
					item.Usage = NY9TSpecialUsage.DIRECT_OUTPUT;
				}
			}

			mapping.AddOutputPinSettings(collector.Settings);
			mapping.SetStatementNode(NY9TIoStatementType.IOPIN_OUTPUT_MODES, stmt);

			return true;
		}

		/// <summary>
		/// The statement carries no arguments; its presence alone turns on the GND scanline.
		/// </summary>
		private void SetuptUseGnd(QCodeProgram prog, Statement stmt)
		{
			mapping.EnableMatrixGndScanline();
			mapping.SetStatementNode(NY9TIoStatementType.IOPIN_USEGND, stmt);
		}

		/// <summary>
		/// Shared by Build and every Setup method; it stays null until Build runs.
		/// </summary>
		private NY9TIoPinSetting mapping;


		/// <summary>
		/// Walks one array element and sets one property for each recognised reserved word,
		/// ignoring all other keywords. A later keyword overwrites an earlier one that targets the
		/// same property, so HIOUT followed by LED leaves the output mode as LED.
		/// </summary>
		private class PinSettingCollector : QCodeSyntaxWalker
		{

			public PinSettingCollector()
			{
				this.Setting = new NY9TPinIOSetting();
			}

			public NY9TPinIOSetting Setting { get; private set; }

			public override void AcceptToken(IToken token)
			{
				var reserved = token as ReservedWordToken;
				if (reserved != null)
				{
					Set(reserved.Id);
				}
				// Calling the base method keeps the walk going, so keywords nested deeper in the
				// element are also seen.
				base.AcceptToken(token);
			}

			private void Set(ReservedWordId keyword)
			{
				switch (keyword)
				{
					case ReservedWordId.IOPIN_PWM: this.Setting.Usage = NY9TSpecialUsage.PWM_OUTPUT; break;
					case ReservedWordId.HI_Z_SEL_POS: this.Setting.InputMode = PinInputMode.HI_Z_PLUSE; break;
					case ReservedWordId.HI_Z_SEL_NEG: this.Setting.InputMode = PinInputMode.HI_Z_NEGATIVE; break;
					case ReservedWordId.HI_Z_SEL_BOTH: this.Setting.InputMode = PinInputMode.HI_Z_BOTH; break;

					case ReservedWordId.NMOS: this.Setting.OutputType = PinOutputType.OPEN_DRAIN; break;
					case ReservedWordId.PMOS: this.Setting.OutputType = PinOutputType.CMOS; break;
					// EXTI writes InputMode just as the HI_Z_SEL keywords do, so whichever of them
					// comes last in the element wins.
					case ReservedWordId.EXTI: this.Setting.InputMode = PinInputMode.Interrupt; break;

					case ReservedWordId.POSI_EDGE: this.Setting.TriggerType = PinTriggerType.PULSE_EDGE; break;
					case ReservedWordId.NEGA_EDGE: this.Setting.TriggerType = PinTriggerType.NEGATIVE_EDGE; break;

					case ReservedWordId.OHM010: this.Setting.PullHighResist = PullHighR.OHM10K; break;
					case ReservedWordId.OHM100: this.Setting.PullHighResist = PullHighR.OHM100K; break;

					case ReservedWordId.HIOUT: this.Setting.OutputMode = PinOutputMode.HIOUT; break;
					// TC0OT and BZOUT share the T0 timer output, and PWMOUT and COUNT_UP share
					// PWM_OUT.
					case ReservedWordId.TC0OT:
					case ReservedWordId.BZOUT: this.Setting.OutputMode = PinOutputMode.T0_TIMER_OUT; break;
					case ReservedWordId.TC1OT: this.Setting.OutputMode = PinOutputMode.T1_TIMER_OUT; break;
					case ReservedWordId.TC2OT: this.Setting.OutputMode = PinOutputMode.T2_TIMER_OUT; break;

					case ReservedWordId.BZOUT1: this.Setting.OutputMode = PinOutputMode.SOUND1; break;
					case ReservedWordId.PWMOUT:
					case ReservedWordId.COUNT_UP: this.Setting.OutputMode = PinOutputMode.PWM_OUT; break;
					case ReservedWordId.FL_BLK: this.Setting.OutputMode = PinOutputMode.BLINK; break;
					case ReservedWordId.SHIFT_DATA: this.Setting.OutputMode = PinOutputMode.SHIFT_DATA; break;
					case ReservedWordId.SHIFT_CLK: this.Setting.OutputMode = PinOutputMode.SHIFT_CLK; break;


					case ReservedWordId.HIGH: this.Setting.OutputInitState = OutputInitial.LEVEL_H;break;
					case ReservedWordId.LOW: this.Setting.OutputInitState = OutputInitial.LEVEL_L; break;
					case ReservedWordId.A_BUSY: this.Setting.OutputBusy = PinOutputBusy.HIGH_W_BUSY; break;
					case ReservedWordId.N_BUSY: this.Setting.OutputBusy = PinOutputBusy.LOW_W_BUSY; break;

					case ReservedWordId.LED: this.Setting.OutputMode = PinOutputMode.LED; break;
					case ReservedWordId.IR: this.Setting.OutputMode = PinOutputMode.IR; break;
				}
			}

		}

		private class PinSettingSyntaxWalker : QCodeSyntaxWalker
		{

			public List<NY9TPinIOSetting> Settings
			{
				get
				{
					return this._settings;
				}
			}

			/// <summary>
			/// Each element of an array gets its own collector, and the array is not walked further
			/// by the base. Other nodes are walked normally so that an array deeper in the
			/// statement is still found. Without any array, Settings stays empty and the caller
			/// adds an empty list.
			/// </summary>
			public override void AcceptNode(INode node)
			{
				var arrayExpr = node as ArrayExpression;
				if (arrayExpr != null)
				{
					foreach (var expr in arrayExpr.Expressions)
					{
						var collector = new PinSettingCollector();
						expr.Accept(collector);

						this._settings.Add(collector.Setting);
					}
				}
				else
				{
					base.AcceptNode(node);
				}
			}


			/// <summary>
			/// Gathers the settings from every array found in one statement, in the order the walk
			/// reaches them.
			/// </summary>
			private List<NY9TPinIOSetting> _settings = new List<NY9TPinIOSetting>();
		}

	}
}
