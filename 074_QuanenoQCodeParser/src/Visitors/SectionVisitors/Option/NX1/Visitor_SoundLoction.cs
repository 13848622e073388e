/*
 * Configures sound localization from four options: the microphone count, an Enable switch, the
 * amplifier wake-up level and the amplifier control pin. Visit runs these in a fixed order because
 * the steps read each other's results. Switch checks the microphone count set by MIC, and
 * AMP_Control_Pin requires the Enabled flag set by Switch. Enabling claims pin A1 as a Stream pin
 * in the shared IoPinManager, plus A2 when three microphones are configured, and the control pin
 * is claimed the same way.
 */
#region

using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;

#endregion

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    internal class Visitor_SoundLoction : OptionPinItemVisitor
    {
        public Visitor_SoundLoction(OptionAndIOPinSectionsVisitor visitor) : base(visitor)
        {
            this.Service.TokenTable.AddRange(new[]
                                              {
                                                  Tokens_SoundLocation.Switch,
                                                  Tokens_SoundLocation.MIC_Count,
                                                  Tokens_SoundLocation.AMP_Control_Pin,
                                                  Tokens_SoundLocation.AMP_Wakeup_Level
                                              });
        }

        public override void Visit()
        {
            // MIC must run before Switch, and Switch before AMP_Control_Pin. Reordering would make
            // Switch read a stale microphone count, or make AMP_Control_Pin test Enabled before
            // Switch has set it.
            MIC();
            Switch();
            AMP_Wakeup_Level();
            AMP_Control_Pin();
        }

        private void Switch()
        {
            CodeVariableAssignStatement stmt;
            if (!this.Service.GetStatement(Tokens_SoundLocation.Switch, out stmt))
            {
                return;
            }

            string value;
            if (CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                if (Regex.IsMatch(value, @"^Enable$", RegexOptions.IgnoreCase))
                {
                    // The switch lines are fixed at A1 and A2 rather than read from the option,
                    // and ContainsPin checks the pin table for them.
                    IoPin switchPin = new IoPin(MicronPort.A, 1);
                    IoPin switchPin2 = new IoPin(MicronPort.A, 2);
                    if (!ParseInfo.IoPinManager.ContainsPin(switchPin))
                    {
                        ERROR_INVALID_VALUE(stmt);
                    }

                    // A2 is needed only for the three-microphone setup, so with MIC at 2 only A1
                    // is checked and claimed.
                    if (ParseInfo.Options.SoundLocalization.MIC == 3 && !ParseInfo.IoPinManager.ContainsPin(switchPin2))
                    {
                        ERROR_INVALID_VALUE(stmt);
                    }

                    ParseInfo.Options.SoundLocalization.Enabled = true;
                    var result = IOPinUsedType.None;
                    Dictionary<string, object> dummy;
                    // The pin is claimed only if GetPin reports it free. If another option already
                    // holds A1, the pin is left as it is and an error is reported.
                    if ((result = ParseInfo.IoPinManager.GetPin(switchPin, out dummy)) == IOPinUsedType.None)
                    {
                        ParseInfo.IoPinManager.SetPin(switchPin, IOPinUsedType.Stream, false);
                    }
                    else
                    {
                        Owner.ERROR_PIN_HAS_USED(stmt.InitExpression, switchPin);
                    }

                    if (ParseInfo.Options.SoundLocalization.MIC == 3)
                    {
                        if ((result = ParseInfo.IoPinManager.GetPin(switchPin2, out dummy)) == IOPinUsedType.None)
                        {
                            ParseInfo.IoPinManager.SetPin(switchPin2, IOPinUsedType.Stream, false);
                        }
                        else
                        {
                            Owner.ERROR_INVALID_VALUE(stmt.InitExpression, new object[] { stmt.Name });
                        }
                    }
                }
                else
                {
                    // Any value other than Enable turns sound localization off, and so does a
                    // value that cannot be read.
                    ParseInfo.Options.SoundLocalization.Enabled = false;
                }
            }
            else
            {
                ParseInfo.Options.SoundLocalization.Enabled = false;
            }
        }

        private void MIC()
        {
            CodeVariableAssignStatement stmt;
            if (!this.Service.GetStatement(Tokens_SoundLocation.MIC_Count, out stmt))
            {
                return;
            }
            int microphone;
            if (CodeVariableAssignStmtService.GetValue(stmt, out microphone))
            {
                // Only two or three microphones are accepted. Any other count, or a value that is
                // not an integer, reports an error and leaves MIC unchanged.
                if (microphone == 2 || microphone == 3)
                {
                    ParseInfo.Options.SoundLocalization.MIC = microphone;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        private void AMP_Wakeup_Level()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_SoundLocation.AMP_Wakeup_Level, out stmt, out value))
            {
                return;
            }


            // The wake-up level must be Active_High or Active_Low; anything else is reported and
            // leaves ActiveLevel unchanged.
            if (IsMatch(value, "Active_High"))
            {
                ParseInfo.Options.SoundLocalization.ActiveLevel = ShutDownLevelType.Active_High;
            }
            else if (IsMatch(value, "Active_Low"))
            {
                ParseInfo.Options.SoundLocalization.ActiveLevel = ShutDownLevelType.Active_Low;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void AMP_Control_Pin()
        {
            CodeVariableAssignStatement stmt;
            if (!this.Service.GetStatement(Tokens_SoundLocation.AMP_Control_Pin, out stmt))
            {
                return;
            }
            // A control pin given while sound localization is off is reported as an invalid option
            // property, and no pin is claimed.
            if (!ParseInfo.Options.SoundLocalization.Enabled)
            {
                this.Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                return;
            }

            IoPin pin;
            // The pin is stored only when SetPin succeeds in claiming it as Stream.
            if (SetPin(stmt, IOPinUsedType.Stream, Tokens_SoundLocation.AMP_Control_Pin, out pin))
            {
                ParseInfo.Options.SoundLocalization.ControlPin = pin;
            }
        }
    }
}
