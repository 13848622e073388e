/*
 * Fills ParseInfo.Options.SoundDetection from the sound detection options: an Enable/Disable
 * switch, high and low thresholds, and active and mute times. Thresholds are plain integers
 * checked against 0 to 32768. Times are converted to milliseconds by TimeConverter, checked
 * against 0 to 2000 and stored as whole milliseconds. A value outside its range is reported as
 * invalid and leaves the stored setting as it was.
 */
#region

using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Converter;

#endregion

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    internal class Visitor_SoundDetection : OptionItemVisitor
    {
        public Visitor_SoundDetection(OptionAndIOPinSectionsVisitor visitor) : base(visitor)
        {
            this.Service.TokenTable.AddRange(new[]
                                              {
                                                  Tokens_SoundDetection.SoundDetect,
                                                  Tokens_SoundDetection.HighThreshold,
                                                  Tokens_SoundDetection.LowThreshold,
                                                  Tokens_SoundDetection.ActiveTime,
                                                  Tokens_SoundDetection.MuteTime,
                                                  Tokens_SoundDetection.RecordHead,

                                              });
        }

        public override void Visit()
        {
            Visit(Enable, Tokens_SoundDetection.SoundDetect);
            Visit(HighThreshold, Tokens_SoundDetection.HighThreshold);
            Visit(LowThreshold, Tokens_SoundDetection.LowThreshold);
            Visit(ActiveTime, Tokens_SoundDetection.ActiveTime);
            Visit(MuteTime, Tokens_SoundDetection.MuteTime);

        }

        private void Enable(CodeVariableAssignStatement stmt)
        {
            string val;
            if (GetValue(stmt, out val))
            {
                // Any value other than Enable or Disable reports an error and keeps the previous
                // Enable state.
                if (IsMatch(val, "^Enable$"))
                {
                    ParseInfo.Options.SoundDetection.Enable = true;
                }
                else if (IsMatch(val, "^Disable$"))
                {
                    ParseInfo.Options.SoundDetection.Enable = false;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        private void HighThreshold(CodeVariableAssignStatement stmt)
        {
            int val;
            if (GetValue(stmt, out val))
            {
                // Both limits are inclusive, so 0 and 32768 are accepted, while 32769 or a
                // negative value is rejected.
                if (val >= 0 && val <= 32768)
                {
                    ParseInfo.Options.SoundDetection.HighThreshold = val;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        private void LowThreshold(CodeVariableAssignStatement stmt)
        {
            int val;
            if (GetValue(stmt, out val))
            {
                // Uses the same inclusive 0 to 32768 range as HighThreshold.
                if (val >= 0 && val <= 32768)
                {
                    ParseInfo.Options.SoundDetection.LowThreshold = val;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        private void ActiveTime(CodeVariableAssignStatement stmt)
        {
            string raw;
            if (GetValue(stmt, out raw))
            {
                float ms;
                // The value is rejected if the conversion fails or the result is outside 0 to 2000
                // ms. A converted 12.7 is accepted, and the cast truncates it to 12.
                if (TimeConverter.ConvertToMS(raw, out ms) && ms >= 0 && ms <= 2000)
                {
                    ParseInfo.Options.SoundDetection.ActiveTime = (int)ms;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        private void MuteTime(CodeVariableAssignStatement stmt)
        {
            string raw;
            if (GetValue(stmt, out raw))
            {
                float ms;
                // Uses the same conversion, range and truncation as ActiveTime.
                if (TimeConverter.ConvertToMS(raw, out ms) && ms >= 0 && ms <= 2000)
                {
                    ParseInfo.Options.SoundDetection.MuteTime = (int)ms;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }
    }
}
