/*
 * Validates the real-time play option assignments and writes accepted values into
 * ParseInfo.Options.RealtimePlay, reporting ERROR_INVALID_VALUE for rejected ones. Visit hands
 * each key's statement to its handler through the base Visit(handler, token) dispatch. Echo timing
 * has three sources, and all of them write the same DelayTime and RepeatTimes fields: the explicit
 * ECHO_DelayTime and Echo_Repeat keys, an ECHO_DELAY preset, or the ECHO_UD_* keys, which are
 * allowed only with ECHO_DELAY = UserDefine. The echoDelayUserDefine field carries that choice
 * from the ECHO_DELAY handler to the two user-defined handlers, so ECHO_DELAY must be visited
 * before them.
 */
#pragma warning disable 1591
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
	using CodeDom.QCode;
	using Core;
	using Core.Token;
	using Service;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text.RegularExpressions;

    internal class Visitor_RealtimePlay : OptionItemVisitor
	{
		#region Constructors

		/// <summary>
		/// Registers every key that Visit later dispatches in the service's token table, including
		/// ECHO_DELAY and both UserDefine keys.
		/// </summary>
		public Visitor_RealtimePlay(OptionAndIOPinSectionsVisitor visitor)
			: base(visitor)
		{
			this.Service.TokenTable.AddRange(new string[]
			{
				Tokens_RealTimePlay.SamplingRate,
				Tokens_RealTimePlay.ECHO_DELAY,
				Tokens_RealTimePlay.ECHO_DelayTime,
				Tokens_RealTimePlay.ECHO_Repeat,
				Tokens_RealTimePlay.ECHO_Quality,
				Tokens_RealTimePlay.Chorus_Delay1,
				Tokens_RealTimePlay.Chorus_Delay2,
				Tokens_RealTimePlay.ECHO_UD_DELAY,
				Tokens_RealTimePlay.ECHO_UD_Repeat,
				Tokens_RealTimePlay.Suppress_Howling
			});
		}

		#endregion

        #region 修飾 正式內容

        public override void Visit()
        {
            // Reset on each visit, so a UserDefine choice from an earlier visit cannot admit the
            // ECHO_UD_* keys; only the ECHO_DELAY handler sets it back to true.
            this.echoDelayUserDefine = false;
            //[Option:RealTimePlay]
            //Echo_Quality = "High";  // "High", "Low"

            Visit(
                this.Echo_Quality,
                Tokens_RealTimePlay.ECHO_Quality
                );
            Visit(
                this.Sampling_Rate,
                Tokens_RealTimePlay.SamplingRate
                );
            Visit(
                this.Chorus_Delay1,
                Tokens_RealTimePlay.Chorus_Delay1
                );
            Visit(
                this.Chorus_Delay2,
                Tokens_RealTimePlay.Chorus_Delay2
                );
            Visit(
                this.ECHO_DelayTime,
                Tokens_RealTimePlay.ECHO_DelayTime
                );
            Visit(
                this.Echo_Repeat,
                Tokens_RealTimePlay.ECHO_Repeat
                );
            Visit(
                this.Suppress_Howling,
                Tokens_RealTimePlay.Suppress_Howling
                );

            //  Delay Times (三項要同時壓)
            //[Option:RealTimePlay]
            // Echo_Repeat = 2;        // 1,2,3,4,5,6
            // ECHO_DelayTime = 200ms; // 50ms,200ms,500ms,800ms,1200ms
            // ECHO_DELAY = Middle;    // Long, Middle, Short, or UserDefine(一定只能是這個選項)
            Visit(
                this.ECHO_DELAY,
                Tokens_RealTimePlay.ECHO_DELAY
                );
            // The two user-defined handlers come after ECHO_DELAY because they read
            // echoDelayUserDefine, which that handler sets when the value is UserDefine.
            Visit(
                this.Echo_UD_DELAY,
                Tokens_RealTimePlay.ECHO_UD_DELAY
                );
            Visit(
                this.Echo_UD_Repeat,
                Tokens_RealTimePlay.ECHO_UD_Repeat
                );
        }
        #endregion
        
        #region 工具
        /// <summary>
        /// True once ECHO_DELAY = UserDefine has been read in the current Visit, even if the
        /// UserDefine presence check then reports an error.
        /// </summary>
        private bool echoDelayUserDefine;

        /// <summary>
        /// Only the exact rates 8000, 12000 and 16000 are accepted; any other integer, e.g. 11025,
        /// is invalid. A failed GetValue raises nothing here.
        /// </summary>
        void Sampling_Rate(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                switch (value)
                {
                    case 8000:
                    case 12000:
                    case 16000:
                        ParseInfo.Options.RealtimePlay.SamplingRate = value;
                        return;

                    default:
                        ERROR_INVALID_VALUE(stmt);
                        break;
                }
            }
        }

        /// <summary>
        /// [ms]
        /// </summary>
        void ECHO_DelayTime(CodeVariableAssignStatement stmt)
        {
            // GetMS yields milliseconds as a float; a value within 50..1200 inclusive is truncated
            // to int, so 200.9 stores 200, while a failed read or an out-of-range value both end
            // in the error below.
            float value;
            if (CodeVariableAssignStmtService
                .GetMS(stmt, out value))
            {
                //  50~1200 ms, Step: 10 ms
                if (value >= 50 && value <= 1200)
                {
                    ParseInfo.Options.RealtimePlay.DelayTime = (int)value;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// Writes the same RepeatTimes that an ECHO_DELAY preset or ECHO_UD_Repeat would write; the
        /// range is 1..6, so 7 is invalid. Unlike ECHO_DelayTime, a failed GetValue raises nothing
        /// here.
        /// </summary>
        void Echo_Repeat(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                if (value >= 1 && value <= 6)
                {
                    ParseInfo.Options.RealtimePlay.RepeatTimes = value;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// [ms]
        /// </summary>
        void Chorus_Delay1(CodeVariableAssignStatement stmt)
        {
            // No range check: any millisecond value that GetMS accepts is truncated to int and
            // stored, and only a failed read is reported.
            float value;
            if (CodeVariableAssignStmtService
                .GetMS(stmt, out value))
            {
                ParseInfo.Options.RealtimePlay.ChorusDelay1 = (int)value;
                return;
            }
            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// [ms]
        /// </summary>
        void Chorus_Delay2(CodeVariableAssignStatement stmt)
        {
            float value;
            if (CodeVariableAssignStmtService
                .GetMS(stmt, out value))
            {
                ParseInfo.Options.RealtimePlay.ChorusDelay2 = (int)value;
                return;
            }
            ERROR_INVALID_VALUE(stmt);
        }

        void Echo_Quality(CodeVariableAssignStatement stmt)
        {
            string value;
            // Both patterns are anchored and case-insensitive, so "high" sets AdvanceQuality to
            // true and "LOW" sets it to false; any other text is invalid.
            if (GetValue(stmt, out value))
            {
                if (Regex.IsMatch(value, "^High$",
                    RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.RealtimePlay.AdvanceQuality = true;
                    return;
                }

                if (Regex.IsMatch(value, "^Low$",
                    RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.RealtimePlay.AdvanceQuality = false;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        void ECHO_DELAY(CodeVariableAssignStatement stmt)
        {
            // A preset cannot be combined with the explicit ECHO_DelayTime or ECHO_Repeat keys,
            // which also set DelayTime and RepeatTimes. Those keys were already applied earlier in
            // Visit, so this rejection leaves their values in place.
            if (
                this.Service.Contains(
                Tokens_RealTimePlay.ECHO_DelayTime)
                ||
                this.Service.Contains(
                Tokens_RealTimePlay.ECHO_Repeat)
                )
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }

            string value;
            if (GetValue(stmt, out value))
            {
                if (Regex.IsMatch(value, "^Long$",
                    RegexOptions.IgnoreCase))
                {
                    // Long gives a 200 ms delay repeated 6 times, Middle keeps 200 ms with 4
                    // repeats, and Short uses 160 ms with 2 repeats.
                    ParseInfo.Options.RealtimePlay.DelayTime = 200;
                    ParseInfo.Options.RealtimePlay.RepeatTimes = 6;
                }
                else if (Regex.IsMatch(value, "^Middle$",
                    RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.RealtimePlay.DelayTime = 200;
                    ParseInfo.Options.RealtimePlay.RepeatTimes = 4;
                }
                else if (Regex.IsMatch(value, "^Short$",
                    RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.RealtimePlay.DelayTime = 160;
                    ParseInfo.Options.RealtimePlay.RepeatTimes = 2;
                }
                else if (Regex.IsMatch(value, "^UserDefine$",
                    RegexOptions.IgnoreCase))
                {
                    // Set before the presence check, so the ECHO_UD_* handlers treat UserDefine as
                    // chosen even when this statement is reported for lacking one of them.
                    this.echoDelayUserDefine = true;
                    // UserDefine requires both ECHO_UD_Repeat and ECHO_UD_DELAY; it writes no
                    // timing itself and leaves that to their handlers.
                    if (
                        !this.Service.Contains(
                        Tokens_RealTimePlay.ECHO_UD_Repeat)
                        ||
                        !this.Service.Contains(
                        Tokens_RealTimePlay.ECHO_UD_DELAY)
                        )
                    {
                        ERROR_INVALID_VALUE(stmt);
                    }
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        /// <summary>
        /// [ms]
        /// </summary>
        void Echo_UD_DELAY(CodeVariableAssignStatement stmt)
        {
            // The user-defined delay is rejected when a preset ECHO_DELAY or ECHO_DelayTime also appears,
            // since each would write DelayTime.
            if (
                this.Service.Contains(
                Tokens_RealTimePlay.ECHO_DelayTime)
                ||
                this.Service.Contains(
                Tokens_RealTimePlay.ECHO_DELAY)
                && !this.echoDelayUserDefine
                )
            {
                // && binds tighter than ||, so ECHO_DelayTime always rejects this key, while
                // ECHO_DELAY rejects it only when ECHO_DELAY was not UserDefine.
                ERROR_INVALID_VALUE(stmt);
                return;
            }

            // Same 50..1200 ms window and truncation as ECHO_DelayTime, e.g. 350.5 ms stores 350.
            float value;
            if (CodeVariableAssignStmtService
                .GetMS(stmt, out value))
            {
                //  50~1200 ms, Step: 10 ms
                if (value >= 50 && value <= 1200)
                {
                    ParseInfo.Options.RealtimePlay.DelayTime = (int)value;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        void Echo_UD_Repeat(CodeVariableAssignStatement stmt)
        {
            // The user-defined repeat is rejected alongside ECHO_Repeat or a preset ECHO_DELAY, which also
            // set RepeatTimes.
            if (
                this.Service.Contains(
                Tokens_RealTimePlay.ECHO_Repeat)
                ||
                this.Service.Contains(
                Tokens_RealTimePlay.ECHO_DELAY)
                && !this.echoDelayUserDefine
                )
            {
                // As in Echo_UD_DELAY, ECHO_Repeat rejects this key on its own, and ECHO_DELAY
                // rejects it only when echoDelayUserDefine is false.
                ERROR_INVALID_VALUE(stmt);
                return;
            }
            
            int value;
            if (GetValue(stmt, out value))
            {
                // Range 1..6 as for Echo_Repeat; a failed GetValue raises nothing here.
                if (value >= 1 && value <= 6)
                {
                    ParseInfo.Options.RealtimePlay.RepeatTimes = value;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Enable and Disable, compared through IsMatch, set SuppressHowling to true or false; any
        /// other text is invalid and leaves the field as it was.
        /// </summary>
        void Suppress_Howling(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.Options.RealtimePlay.SuppressHowling = true;
                }
                else if (IsMatch(value, "Disable"))
                {
                    ParseInfo.Options.RealtimePlay.SuppressHowling = false;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }
        #endregion
    }
}
#pragma warning restore 1591
