/*
 * Checks the package test mode options: whether the mode is given at all, whether its input and
 * output pins are set, suit their role, exist on the chip body and differ from each other.
 * Validate is the entry point. It first rebuilds the list of body pins, then runs the mandatory
 * check. It runs the role and availability checks only when the mode is On, and the distinct-pin
 * check whenever the mandatory check does not return early. Pin roles are PinConfig objects: each
 * decides from the IO mapping whether a pin is used one way, and lists source locations tied to
 * that use, which are reported as warnings beside the error. Syntax walkers find those locations
 * inside IO statements.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.IOPinMappings;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Syntax;
using System;
using System.Collections.Generic;
using System.Linq;
using INode = Quaneno.QCode.Syntax.INode;
namespace Quaneno.QCode.Compiler.NY45.Processors.Validators.OptionRules
{
    /// <summary>
    /// Each instance owns its own PinConfig objects. The related options attached in the
    /// constructor belong to these objects, so they apply in every array that lists the same
    /// object.
    /// </summary>
    class NY5PackageTestModeValidateRule : IOptionValidateRule
    {
        /// <summary>
        /// Kept for Validate, which resolves the compile config, the option service and the program
        /// through it on each call.
        /// </summary>
        private IServiceProvider provider;
        /// <summary>
        /// Resolved once here and passed to every IsMatch and GetRelatedLocation call.
        /// </summary>
        private readonly INY45IoInfo pinMapping;
        /// <summary>
        /// Each field is one pin role. One object can sit in both NotAllowed arrays
        /// (Direct_Input_IO_OpenDrain does), and its related options then apply in both checks.
        /// </summary>
        private readonly PinConfig Direct_Input_Floating = new InputPinConfig(PinInputMode.InputFloating);
        private readonly PinConfig Direct_Input_IO_OpenDrain = new InputPinConfig(PinInputMode.InputIO_OpenDrain);
        private readonly PinConfig Direct_Input_IO_PullHigh = new InputPinConfig(PinInputMode.InputIO_PullHigh);
        private readonly PinConfig Direct_Input_PullHigh = new InputPinConfig(PinInputMode.InputPullHigh);
        private readonly PinConfig Direct_Input_Unknown = new InputPinConfig(PinInputMode.InputUnkown);
        private readonly PinConfig Direct_Output = new DirectOutputPinConfig();
        private readonly PinConfig IR_RX = new SpecialFunctionPinConfig(NY45SpecialUsage.IR_RX);
        private readonly PinConfig IR_TX = new SpecialFunctionPinConfig(NY45SpecialUsage.IR_TX);
        private readonly PinConfig Matrix_Input = new MatrixInputConfig();
        private readonly PinConfig Matrix_Output = new MatrixOutputConfig();
        private readonly PinConfig Oscillator_Ext_Source =
            new SpecialFunctionPinConfig(NY45SpecialUsage.OSCILLATOR);
        private readonly PinConfig ResetPin = new SpecialFunctionPinConfig(NY45SpecialUsage.RESET);
        private readonly PinConfig SC_IR_Trigger_Data = new SpecialFunctionPinConfig(NY45SpecialUsage.SC_IR_DATA);
        private readonly PinConfig SC_SPI_Like_Clock = new SpecialFunctionPinConfig(NY45SpecialUsage.SC_SPI_CLOCK);
        private readonly PinConfig SC_SPI_Like_Data = new SpecialFunctionPinConfig(NY45SpecialUsage.SC_SPI_DATA);

        /// <summary>
        /// Roles that rule a pin out as the test input. They are tried in array order and only the
        /// first match is reported, so the order decides whose related locations become warnings.
        /// </summary>
        private PinConfig[] NotAllowedInputConfig;
        /// <summary>
        /// Roles that rule a pin out as the test output: every input role, both matrix roles and
        /// the special functions. Direct_Output is not among them.
        /// </summary>
        private PinConfig[] NotAllowedOutputConfig;
        public NY5PackageTestModeValidateRule(IServiceProvider provider)
        {
            this.provider = provider;
            pinMapping = provider.GetService<INY45IoInfo>();

            NotAllowedInputConfig = new PinConfig[]
            {
                Direct_Output,
                Direct_Input_IO_OpenDrain,
                Direct_Input_IO_PullHigh,
                Matrix_Output,
                Oscillator_Ext_Source,
                ResetPin,
                IR_TX
            };

            NotAllowedOutputConfig = new PinConfig[]
            {
                Direct_Input_PullHigh,
                Direct_Input_Floating,
                Direct_Input_IO_OpenDrain,
                Direct_Input_IO_PullHigh,
                Direct_Input_Unknown,
                Matrix_Input,
                Matrix_Output,
                SC_SPI_Like_Clock,
                SC_SPI_Like_Data,
                SC_IR_Trigger_Data,
                Oscillator_Ext_Source,
                ResetPin,
                IR_TX,
                IR_RX
            };

            // AddRelatedOption replaces any earlier list, so each call sets the whole set of
            // options warned about when that role blocks a test pin.
            IR_RX.AddRelatedOption(OptionId.ResetPin_Config, OptionId.ResetPin_DebounceUS);
            IR_TX.AddRelatedOption(OptionId.IR_TX_CarrierWaveConfig, OptionId.IR_TX_Carrier);
            SC_IR_Trigger_Data.AddRelatedOption(OptionId.IR_TX_TriggerBit);
            SC_SPI_Like_Clock.AddRelatedOption(OptionId.SC_SPI_Clock);
            SC_SPI_Like_Data.AddRelatedOption(OptionId.SC_SPI_Data);
            Oscillator_Ext_Source.AddRelatedOption(OptionId.OSC_SOURCE);
            ResetPin.AddRelatedOption(OptionId.ResetPin_Config, OptionId.ResetPin_DebounceUS);
        }

        /// <summary>
        /// Pins of the chip body as PinName values. Only Validate fills it, at the start of each
        /// call, so Validate3_TestPin_Availability depends on Validate having run first.
        /// </summary>
        private List<PinName> allowedPins;

        public void Validate(IErrorCollect ec, QCodeOption option)
        {
            // Rebuilt on every call, so pins from a previous option set are not carried over.
            allowedPins =new List<PinName>();
            allowedPins.AddRange((option.Body as IMicronMaskRom).Pins.Select(o => PinName.Get(o.Port, o.Feet)));

            var options = provider.GetService<ICompileConfig>();
            // With mandatory checking on, a missing PACKAGE_TEST_MODE is an error unless the body
            // is OTP. The error points at the _service_order section location.
            if (options.MandatoryOptionCheck)
            {
                if (!option.IsOptionSet(OptionId.PACKAGE_TEST_MODE)
                    && !provider.GetService<Services.IOptionService>().Body.IsOtp())
                {
                    var service = provider.GetService<QCodeProgramOld>();

                    ec.Add(service.GetSectionLocation(SectionId._service_order),
                        QCodeErrorId.ERR_033_MandatoryOptionMissed,
                        OptionId.PACKAGE_TEST_MODE.QcText());

                    // Returning here skips every later check, including the distinct-pin check.
                    return;
                }
            }

            // The pin checks run only when the mode is set and On; an Off value or an unset option
            // skips all four.
            if (IsPackageTestModeEnable(option))
            {
                Validate1_TestPin_Has_Set(ec, option);
                Validate2_TestInput_Can_Use_As_Input(ec, option);
                Validate2_TestOutput_Can_Use_As_Output(ec, option);
                Validate3_TestPin_Availability(ec, option);
            }

            // Runs even with test mode Off, so two set test pins that compare equal are reported
            // whatever the switch says.
            Validate3_TestPinIsDifferent(ec, option);
        }

        
        /// <summary>
        /// True only when the option is set and its value, cast to OptionSwitch, equals On.
        /// </summary>
        private bool IsPackageTestModeEnable(QCodeOption option)
        {
            return option.IsOptionSet(OptionId.PACKAGE_TEST_MODE)
                   &&
                   (OptionSwitch)option.GetValue(OptionId.PACKAGE_TEST_MODE) == OptionSwitch.On;
        }
        /// <summary>
        /// Each missing pin option gives its own ERR_033, both placed at the PACKAGE_TEST_MODE
        /// location. With both unset, two errors are added.
        /// </summary>
        private void Validate1_TestPin_Has_Set(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.PACKAGE_TEST_MODE_INPUT))
            {
                ec.Add(
                    option.GetOptionLocation(OptionId.PACKAGE_TEST_MODE),
                    QCodeErrorId.ERR_033_MandatoryOptionMissed,
                    OptionId.PACKAGE_TEST_MODE_INPUT.QcText());
            }
            if (!option.IsOptionSet(OptionId.PACKAGE_TEST_MODE_OUTPUT))
            {
                ec.Add(
                    option.GetOptionLocation(OptionId.PACKAGE_TEST_MODE),
                    QCodeErrorId.ERR_033_MandatoryOptionMissed,
                    OptionId.PACKAGE_TEST_MODE_OUTPUT.QcText());
            }
        }
        /// <summary>
        /// Returns at once when the input option is unset, since Validate1 covers that case.
        /// Otherwise it finds the first role in NotAllowedInputConfig that the pin matches, adds
        /// ERR_127 at the input option, then a warning at each location that role relates to. The
        /// break keeps it to one error however many roles match.
        /// </summary>
        private void Validate2_TestInput_Can_Use_As_Input(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.PACKAGE_TEST_MODE_INPUT))
            {
                return;
            }

            var pin = option.GetValue(OptionId.PACKAGE_TEST_MODE_INPUT) as PinName;
            foreach (var conf in NotAllowedInputConfig)
            {
                if (conf.IsMatch(pinMapping, pin))
                {
                    ec.Add(option.GetOptionLocation(OptionId.PACKAGE_TEST_MODE_INPUT),
                        QCodeErrorId.ERR_127_TestPinShould_SetInputPin);

                    foreach (var related in conf.GetRelatedLocation(pinMapping, option, pin))
                    {
                        ec.Add(related, QCodeWarningId.WARN_007_should_check_later);    
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Same flow as the input check, with NotAllowedOutputConfig, ERR_129 and WARN_008.
        /// </summary>
        private void Validate2_TestOutput_Can_Use_As_Output(IErrorCollect ec, QCodeOption option)
        {
            if (!option.IsOptionSet(OptionId.PACKAGE_TEST_MODE_OUTPUT))
            {
                return;
            }
            var pin = option.GetValue(OptionId.PACKAGE_TEST_MODE_OUTPUT) as PinName;
            foreach (var conf in NotAllowedOutputConfig)
            {
                if (conf.IsMatch(pinMapping, pin))
                {
                    ec.Add(option.GetOptionLocation(OptionId.PACKAGE_TEST_MODE_OUTPUT),
                        QCodeErrorId.ERR_129_TestPinShould_SetOutputPin);

                    foreach (var related in conf.GetRelatedLocation(pinMapping, option, pin))
                    {
                        ec.Add(related, QCodeWarningId.WARN_008_should_check_later);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Runs only when both pins are set and compares them with ==, so the result follows
        /// PinName's equality operator. On a match both options get ERR_124, marking each side.
        /// </summary>
        private void Validate3_TestPinIsDifferent(IErrorCollect ec, QCodeOption option)
        {
            if (option.IsOptionSet(OptionId.PACKAGE_TEST_MODE_INPUT) && option.IsOptionSet(OptionId.PACKAGE_TEST_MODE_OUTPUT))
            {
                var input = option.GetValue(OptionId.PACKAGE_TEST_MODE_INPUT) as PinName;
                var output = option.GetValue(OptionId.PACKAGE_TEST_MODE_OUTPUT) as PinName;
                if (input == output)
                {
                    ec.Add(option.GetOptionLocation(OptionId.PACKAGE_TEST_MODE_INPUT),
                        QCodeErrorId.ERR_124_NotAllow_SameTestPin);

                    ec.Add(option.GetOptionLocation(OptionId.PACKAGE_TEST_MODE_OUTPUT),
                        QCodeErrorId.ERR_124_NotAllow_SameTestPin);
                    
                }
            }
        }

        /// <summary>
        /// Each set test pin must be one of the body pins, otherwise ERR_130 goes to that option.
        /// </summary>
        private void Validate3_TestPin_Availability(IErrorCollect ec, QCodeOption option)
        {
            if (option.IsOptionSet(OptionId.PACKAGE_TEST_MODE_INPUT))
            {
                var pin = option.GetValue(OptionId.PACKAGE_TEST_MODE_INPUT) as PinName;
                // List.Contains relies on PinName's Equals.
                if (!allowedPins.Contains(pin))
                {
                    ec.Add(option.GetOptionLocation(OptionId.PACKAGE_TEST_MODE_INPUT), QCodeErrorId.ERR_130_TestPin_Not_Available);
                }
            }
            if (option.IsOptionSet(OptionId.PACKAGE_TEST_MODE_OUTPUT))
            {
                var pin = option.GetValue(OptionId.PACKAGE_TEST_MODE_OUTPUT) as PinName;
                // The output pin is matched on its Port and Feet fields.
                if (!allowedPins.Any(o=>o.Port==pin.Port && o.Feet==pin.Feet))
                {
                    ec.Add(option.GetOptionLocation(OptionId.PACKAGE_TEST_MODE_OUTPUT), QCodeErrorId.ERR_130_TestPin_Not_Available);
                }
            }
        }
        #region Support Class

        /// <summary>
        /// Shared by both matrix roles. Returns the location of the last token naming the pin
        /// inside the IO_MATRIX statement. It returns null when the mapping is not an
        /// NY45IoSetting, when there is no such statement, or when no token names the pin.
        /// </summary>
        private static ITextLocation GetMatrixPinSyntaxLocation(INY45IoInfo pinMapping, PinName pin)
        {
            if (!(pinMapping is NY45IoSetting setting))
            {
                return null;
            }

            var matrixNode = setting.GetStatementNodes(NY45IoStatementType.IO_MATRIX);
            if (matrixNode == null)
            {
                return null;
            }

            var visitor = new MatrixPinVisitor(pin);
            matrixNode.Accept(visitor);
            return visitor.Location;
        }
        /// <summary>
        /// A pin role. Subclasses decide IsMatch from the mapping; the base collects the locations
        /// of related options that are set.
        /// </summary>
        private abstract class PinConfig
        {
            /// <summary>
            /// Null until AddRelatedOption is called; null means no related option locations.
            /// </summary>
            private OptionId[] relatedOption;

            public abstract bool IsMatch(INY45IoInfo pinMapping, PinName pin);

            public void AddRelatedOption(params OptionId[] options)
            {
                relatedOption = options;
            }
            
            /// <summary>
            /// Adds, in the order given, the location of each related option that is set. Example:
            /// ResetPin with ResetPin_Config set and ResetPin_DebounceUS unset yields one location.
            /// Overrides append syntax locations after these.
            /// </summary>
            public virtual List<ITextLocation> GetRelatedLocation(INY45IoInfo pinMapping, QCodeOption option, PinName pin)
            {
                var locs = new List<ITextLocation>();
                if (relatedOption == null)
                {
                    return locs;
                }
                foreach (var related in relatedOption)
                {
                    if (option.IsOptionSet(related))
                    {
                        locs.Add(option.GetOptionLocation(related));
                    }
                }

                return locs;
            }

        }
        
        private class SpecialFunctionPinConfig:PinConfig
        {
            private readonly SpecialUsage usage;
            public SpecialFunctionPinConfig(SpecialUsage usage) : base()
            {
                this.usage = usage;
            }

            public override bool IsMatch(INY45IoInfo pinMapping, PinName pin)
            {
                foreach (var info in pinMapping.ReservedPins)
                {
                    // Both parts of a reserved pair must agree: a pin reserved only for IR_TX does
                    // not match the IR_RX role.
                    if (info.Item2==pin && info.Item1 == usage)
                    { 
                        return true;
                    }
                }

                return false;
            }
        }
        /// <summary>
        /// Matches an output pin whose OutputMode equals the given mode.
        /// </summary>
        private class OutputPinConfig:PinConfig
        {
            private readonly PinOutputMode mode;
            public OutputPinConfig(PinOutputMode mode) : base()
            {
                this.mode = mode;
            }

            public override bool IsMatch(INY45IoInfo pinMapping, PinName pin)
            {
                var setting = pinMapping.SettingOf(pin);
                return setting.Mode == PinMode.Output && setting.OutputMode == mode;
            }
        }
        /// <summary>
        /// Matches an input pin whose InputMode equals the given mode; a pin in another input mode,
        /// or in output mode, does not match.
        /// </summary>
        private class InputPinConfig : PinConfig
        {
            private readonly PinInputMode mode;
            public InputPinConfig(PinInputMode mode) : base()
            {
                this.mode = mode;
            }

            /// <summary>
            /// Appends the location of the pin's InputType setting, when found, after the related
            /// option locations.
            /// </summary>
            public override List<ITextLocation> GetRelatedLocation(INY45IoInfo pinMapping, QCodeOption option, PinName pin)
            {
                var locs= base.GetRelatedLocation(pinMapping, option, pin);

                var ioLoc = GetInputTypeLoc(pinMapping, pin);
                if (ioLoc != null)
                {
                    locs.Add(ioLoc);
                }
                return locs;
            }

            private ITextLocation GetInputTypeLoc(INY45IoInfo pinMapping, PinName pin)
            {
                if (!(pinMapping is NY45IoSetting setting))
                {
                    return null;
                }

                // The IO statement to search is picked from the pin. A null at any step means no
                // extra location, and the caller then reports only option locations.
                var ioNode = setting.GetStatementNodes(NY45IoStatementTypeUtil.GetIoStatementType(pin));
                if (ioNode == null)
                {
                    return null;
                }

                var visitor = new IOInputTypeVisitor();
                ioNode.Accept(visitor);
                return visitor.InputModeLocation;
            }

            public override bool IsMatch(INY45IoInfo pinMapping, PinName pin)
            {
                var setting = pinMapping.SettingOf(pin);
                return setting.Mode == PinMode.Input && setting.InputMode == mode;
            }
        }
        /// <summary>
        /// Matches output pins whose OutputMode is none of the five modes listed in IsMatch, and
        /// adds the location of the pin's Direction setting.
        /// </summary>
        class DirectOutputPinConfig : PinConfig
        {

            public override List<ITextLocation> GetRelatedLocation(INY45IoInfo pinMapping, QCodeOption option, PinName pin)
            {
                var locs = base.GetRelatedLocation(pinMapping, option, pin);

                var ioLoc = GetDirectionOptionLocation(pinMapping, pin);
                if (ioLoc != null)
                {
                    locs.Add(ioLoc);
                }
                return locs;
            }


            public override bool IsMatch(INY45IoInfo pinMapping, PinName pin)
            {
                var setting = pinMapping.SettingOf(pin);
                if (setting.Mode != PinMode.Output)
                {
                    return false;
                }

                // Example: an Output pin in DirectHalfLow gives false; an Output pin in any mode
                // outside the five cases gives true. A non-output pin has already returned false.
                switch (setting.OutputMode)
                {
                    case PinOutputMode.DirectForceHigh:
                    case PinOutputMode.DirectForceLow:
                    case PinOutputMode.DirectForceRelease:
                    case PinOutputMode.DirectHalfLow:
                    case PinOutputMode.DirectHalfHigh:
                        return false;
                    
                    default:
                        return true;
                }
            }

            /// <summary>
            /// Picks the pin's IO statement the same way as the input role, and returns null when
            /// the mapping, the statement or the Direction setting is missing.
            /// </summary>
            private ITextLocation GetDirectionOptionLocation(INY45IoInfo pinMapping, PinName pin)
            {
                if (!(pinMapping is NY45IoSetting setting))
                {
                    return null;
                }

                var ioNode = setting.GetStatementNodes(NY45IoStatementTypeUtil.GetIoStatementType(pin));
                if (ioNode == null)
                {
                    return null;
                }

                var visitor = new IO_DirectionVisitor();
                ioNode.Accept(visitor);
                return visitor.DirectionLocation;
            }
        }

        /// <summary>
        /// Matches a pin that is the second item of any MatrixPins pair.
        /// </summary>
        private class MatrixInputConfig:PinConfig
        {
            public override List<ITextLocation> GetRelatedLocation(INY45IoInfo pinMapping, QCodeOption option, PinName pin)
            {
                var locs = base.GetRelatedLocation(pinMapping, option, pin);

                var matrixLocation = GetMatrixPinSyntaxLocation(pinMapping, pin);
                if (matrixLocation != null)
                {
                    locs.Add(matrixLocation);
                }
                return locs;
            }

            public override bool IsMatch(INY45IoInfo pinMapping, PinName pin)
            {
                foreach (var info in pinMapping.MatrixPins)
                {
                    if (info.Item2 == pin)
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        /// <summary>
        /// Matches a pin that is the first item of any MatrixPins pair. A pin found in both
        /// positions matches both matrix roles.
        /// </summary>
        private class MatrixOutputConfig : PinConfig
        {
            public override List<ITextLocation> GetRelatedLocation(INY45IoInfo pinMapping, QCodeOption option, PinName pin)
            {
                var locs = base.GetRelatedLocation(pinMapping, option, pin);

                var matrixLocation = GetMatrixPinSyntaxLocation(pinMapping, pin);
                if (matrixLocation != null)
                {
                    locs.Add(matrixLocation);
                }

                return locs;
            }

            public override bool IsMatch(INY45IoInfo pinMapping, PinName pin)
            {

                foreach (var info in pinMapping.MatrixPins)
                {
                    if (info.Item1 == pin)
                    {
                        return true;
                    }
                }

                return false;

            }
        }

        /// <summary>
        /// Keeps the location of the last PinToken with the pin's Port and Feet, because each later
        /// match overwrites Location.
        /// </summary>
        private class MatrixPinVisitor:QCodeSyntaxWalker
        {
            public ITextLocation Location;
            private PinName pin;
            public MatrixPinVisitor(PinName pin)
            {
                this.pin = pin;
            }
            public override void AcceptToken(IToken token)
            {
                if (token is PinToken pt)
                {
                    if (pt.Port == pin.Port && pt.Feet == pin.Feet)
                    { 
                        Location = token.Location;
                    }
                }
                
            }
        }
        /// <summary>
        /// Records the first node, in walk order, that is a binary expression whose first primitive
        /// child is the Direction reserved word.
        /// </summary>
        private class IO_DirectionVisitor : QCodeSyntaxWalker
        {
            public ITextLocation DirectionLocation;

            public override void AcceptNode(INode node)
            {
                // Once a location is found, every later node returns here, so the first hit is
                // kept.
                if (DirectionLocation != null)
                {
                    return;
                }

                if (IsDirectionNode(node))
                {
                    DirectionLocation = node.Location;
                    // Returning without calling the base skips the found node's children.
                    return;
                }

                base.AcceptNode(node);
            }

            private bool IsDirectionNode(INode node)
            {
                if (!(node is BinaryOperatorExpression))
                {
                    return false;
                }

                var key = node.Children.OfType<PrimitiveExpression>().FirstOrDefault();
                if (key == null)
                {
                    return false;
                }

                if (!(key.InnerToken is ReservedWordToken rwt))
                {
                    return false;
                }

                return rwt.Id == ReservedWordId.Direction;
            }

        }
        /// <summary>
        /// Same search as IO_DirectionVisitor, for the InputType reserved word, stopping at the
        /// first hit.
        /// </summary>
        private class IOInputTypeVisitor : QCodeSyntaxWalker
        {
            public ITextLocation InputModeLocation;

            public override void AcceptNode(INode node)
            {
                if (InputModeLocation != null)
                {
                    return;
                }

                if (IsInputMode(node))
                {
                    InputModeLocation = node.Location;
                    return;
                }

                base.AcceptNode(node);
                }

            private bool IsInputMode(INode node)
            {
                if (!(node is BinaryOperatorExpression))
                {
                    return false;
                }

                var key = node.Children.OfType<PrimitiveExpression>().FirstOrDefault();
                if (key == null)
                {
                    return false;
                }

                if (!(key.InnerToken is ReservedWordToken rwt))
                {
                    return false;
                }

                return rwt.Id == ReservedWordId.InputType;
            }

        }


        #endregion
    }

    
}
