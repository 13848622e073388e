/*
 * Parses the NY9T touch-key options into ParseInfo.TouchKey. The constructor registers seven
 * property tokens, and Visit dispatches each one to its handler. Each handler reads the
 * statement's value with GetValue and matches it against the allowed spellings or numbers. It then
 * writes TouchKey fields, or reports ERROR_INVALID_VALUE when nothing matches. DebounceTime is the
 * compound case: it takes a braced list of key=value settings and applies each valid one on its
 * own.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;
using System.Text.RegularExpressions;
using Quaneno.QCode.Core;
using System;
using Quaneno.Util;
using Quaneno.QCode.Parser.Converter;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY9T
{
    class Visitor_TouchKey : OptionItemVisitor
    {
        public Visitor_TouchKey(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new string[] {
                                                        Tokens_TouchKey.DebounceTime,
                                                        Tokens_TouchKey.Detection,
                                                        Tokens_TouchKey.Wakeup,
                                                        Tokens_TouchKey.Hysteresis_Level,
                                                        Tokens_TouchKey.AutoJudge_Calibrate_NY9T,
                                                        Tokens_TouchKey.Enforce_Calibrate_NY9T,
                                                        Tokens_TouchKey.SW_Reset
                                                    });
        }

        public override void Visit()
        {
            Visit(DebounceTime, Tokens_TouchKey.DebounceTime);
            Visit(Detection, Tokens_TouchKey.Detection);
            Visit(Wakeup, Tokens_TouchKey.Wakeup);
            Visit(Hysteresis_Level, Tokens_TouchKey.Hysteresis_Level);
            Visit(AutoJudge_Calibrate, Tokens_TouchKey.AutoJudge_Calibrate_NY9T);
            Visit(Enforce_Calibrate, Tokens_TouchKey.Enforce_Calibrate_NY9T);
            Visit(SW_Reset, Tokens_TouchKey.SW_Reset);
        }

        /// <summary>
        /// Takes the text between the first '{' and the first '}', ignoring anything outside them.
        /// It splits that text on commas and drops empty entries, so "{}" or "{,}" sets nothing and
        /// reports no error. Each entry is tried against four key patterns in turn. A matched,
        /// valid entry is applied and the loop moves on; any other entry marks an error.
        /// </summary>
        void DebounceTime(CodeVariableAssignStatement stmt)
        {
            string v;
            if (GetValue(stmt, out v))
            {
                bool found_error = false;

                var openBrace = v.IndexOf('{');
                var closeBrace = v.IndexOf('}');
                // Both braces are required and must come in order, so "}{" has both but is
                // rejected by the next check.
                if (openBrace == -1 || closeBrace == -1)
                {
                    ERROR_INVALID_VALUE(stmt);
                    return;
                }
                if (openBrace >= closeBrace)
                {
                    ERROR_INVALID_VALUE(stmt);
                    return;
                }
                var vs = v.Substring(openBrace + 1, closeBrace - openBrace - 1)
                          .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var val in vs)
                {
                    var k = val.Trim();
                    // Keys match case-insensitively, with optional whitespace around '='. The
                    // value must contain only letters and digits, so a value like 1.5ms fails the
                    // pattern.
                    Match items = Regex.Match(k, @"^SampleTime(\s+)*=(\s+)*([A-Za-z0-9]+)$", RegexOptions.IgnoreCase);
                    if (items.Success)
                    {
                        float vv;
                        if (TimeConverter.ConvertToMS(items.Groups[3].Value, out vv))
                        {
                            // The value converted to milliseconds must be exactly 1 or 2, and that
                            // number becomes the SampleTime by a direct cast; for example, 2ms
                            // gives (SampleTime)2.
                            if (vv == 1f || vv == 2f)
                            {
                                ParseInfo.TouchKey.SampleTime = (Core.SampleTime)((int)vv);
                                continue;
                            }
                        }
                    }

                    items = Regex.Match(k, @"^FrameRate(\s+)*=(\s+)*([A-Za-z0-9]+)$", RegexOptions.IgnoreCase);
                    if (items.Success)
                    {
                        float vv;
                        if (TimeConverter.ConvertToMS(items.Groups[3].Value, out vv))
                        {
                            // Only 8, 16 or 32 ms are accepted, and the number is cast directly to
                            // FrameTime in the same way.
                            if (vv == 8f || vv == 16f || vv == 32f)
                            {
                                ParseInfo.TouchKey.FrameTime = (Core.FrameTime)((int)vv);
                                continue;
                            }
                        }
                    }

                    items = Regex.Match(k, @"^Debounce(\s+)*=(\s+)*([A-Za-z0-9]+)$", RegexOptions.IgnoreCase);
                    if (items.Success)
                    {
                        int vv;
                        // Debounce is a plain integer without a unit, so "4" is accepted but "4ms"
                        // fails TryParse. Only 1, 2, 4 and 6 are kept.
                        if (Int32.TryParse(items.Groups[3].Value, out vv))
                        {
                            if (vv == 1 || vv == 2 || vv == 4 || vv == 6)
                            {
                                ParseInfo.TouchKey.Debounce = (Core.Debounce)vv;
                                continue;
                            }
                        }
                    }

                    items = Regex.Match(k, @"^Slow-Green_Mode(\s+)*=(\s+)*([A-Za-z0-9]+)$", RegexOptions.IgnoreCase);
                    if (items.Success)
                    {
                        // Slow-Green_Mode is recognised only on NY9T63, NY9T59 and NY9T60. On
                        // other chips the entry falls through and counts as an error.
                        if (ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T63 ||
                            ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T59 ||
                            ParseInfo.CurrentChip.ChipType == Quaneno.Core.MaskRomId.NY9T60)
                        {
                            if (IsMatch(items.Groups[3].Value, "Enable"))
                            {
                                ParseInfo.TouchKey.SlowGreenMode = QCode.Core.SlowGreenMode.Enable;
                                continue;
                            }
                            if (IsMatch(items.Groups[3].Value, "Disable"))
                            {
                                ParseInfo.TouchKey.SlowGreenMode = QCode.Core.SlowGreenMode.Disable;
                                continue;
                            }
                        }
                    }

                    // Reached when no pattern applied. For example, "{SampleTime=2ms, Debounce=3}"
                    // sets SampleTime to 2, but Debounce 3 is not allowed. So this flag is set and
                    // one error is reported after the loop, while SampleTime keeps its new value.
                    found_error = true;
                }

                if (found_error)
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        void Detection(CodeVariableAssignStatement stmt)
        {
            string v;
            if (GetValue(stmt, out v))
            {
                // A value that IsMatch finds equal to neither spelling is reported and leaves
                // Detection unchanged.
                if (IsMatch(v, "Multi-Key"))
                {
                    ParseInfo.TouchKey.Detection = Core.Detection.MultiKey;
                }
                else if (IsMatch(v, "Single-Key"))
                {
                    ParseInfo.TouchKey.Detection = Core.Detection.SingleKey;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        void Wakeup(CodeVariableAssignStatement stmt)
        {
            string v;
            if (GetValue(stmt, out v))
            {
                if (IsMatch(v, "PA0"))
                {
                    ParseInfo.TouchKey.WakeupKey = Core.WakeupKey.PA0;
                }
                else if (IsMatch(v, "AnyKey"))
                {
                    ParseInfo.TouchKey.WakeupKey = Core.WakeupKey.AnyKey;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        void Hysteresis_Level(CodeVariableAssignStatement stmt)
        {
            string v;
            if (GetValue(stmt, out v))
            {
                if (IsMatch(v, "DISABLE"))
                {
                    ParseInfo.TouchKey.HysteresisLevel = Core.HysteresisLevel.Disable;
                }
                else if (IsMatch(v, "SMALL"))
                {
                    ParseInfo.TouchKey.HysteresisLevel = Core.HysteresisLevel.Small;
                }
                else  if (IsMatch(v, "LARGE"))
                {
                    ParseInfo.TouchKey.HysteresisLevel = Core.HysteresisLevel.Large;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        /// <summary>
        /// Disable stores the sentinel -1. Otherwise the value converted to milliseconds is divided
        /// by 1000 and kept as a float, so a value worth 2500 ms stores 2.5. This handler has no
        /// lower bound, unlike Enforce_Calibrate.
        /// </summary>
        void AutoJudge_Calibrate(CodeVariableAssignStatement stmt)
        {
            string v;
            if (GetValue(stmt, out v))
            {
                if (IsMatch(v, "Disable"))
                {
                    ParseInfo.TouchKey.AutoCalibrateTime = -1;
                    return;
                }

                float time;
                if (TimeConverter.ConvertToMS(v, out time))
                {
                    ParseInfo.TouchKey.AutoCalibrateTime = time / 1000;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        void Enforce_Calibrate(CodeVariableAssignStatement stmt)
        {
            string v;
            if (GetValue(stmt, out v))
            {
                if (IsMatch(v, "Disable"))
                {
                    ParseInfo.TouchKey.EnforceCalibrateTime = -1;
                    return;
                }

                float time;
                // The time must exceed 1000 ms, so exactly one second is rejected. The quotient is
                // truncated to whole seconds, so 2500 ms stores 2.
                if (TimeConverter.ConvertToMS(v, out time) && time > 1000)
                {
                    ParseInfo.TouchKey.EnforceCalibrateTime = (int)(time / 1000);
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Maps Enable and Disable to the SoftwareReset flag. Any other value reports an error and
        /// leaves the flag as it was.
        /// </summary>
        void SW_Reset(CodeVariableAssignStatement stmt)
        {
            string v;
            if (GetValue(stmt, out v))
            {
                if (IsMatch(v, "Enable"))
                {
                    ParseInfo.TouchKey.SoftwareReset = true;
                }
                else if (IsMatch(v, "Disable"))
                {
                    ParseInfo.TouchKey.SoftwareReset = false;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }
    }
}
