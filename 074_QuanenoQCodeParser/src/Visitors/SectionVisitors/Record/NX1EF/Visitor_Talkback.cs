/*
 * Reads the talkback settings under their own token names and writes them into the same
 * ParseInfo.Record.ADPCM.TalkBack fields that Visitor_ADPCM fills from its ADPCM_Talkback tokens,
 * so whichever handler stores last decides the value. The constructor registers the six tokens
 * with the service, and Visit binds each token to a handler through Owner.Visit. Each handler
 * stores a known keyword or an in-range value and otherwise calls Owner.ERROR_INVALID_VALUE.
 * Active and mute times are limited to 2000 ms here, against 80000 ms in Visitor_ADPCM.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Record.NX1EF
{
    internal class Visitor_Talkback
    {
        public Visitor_Talkback( CodeVariableSectionVisitor visitor, CodeVariableAssignStmtService service )
        {
            Owner = visitor;
            service.TokenTable.AddRange(
                new string[]
                {
                    Core.Token.Tokens_Record.Talkback,
                    Core.Token.Tokens_Record.Talkback_Active_Time,
                    Core.Token.Tokens_Record.Talkback_Mute_Time,
                    Core.Token.Tokens_Record.Talkback_High_Threshold,
                    Core.Token.Tokens_Record.Talkback_Low_Threshold,
                    Core.Token.Tokens_Record.Talkback_Record_Head
                } );
        }

        private CodeVariableSectionVisitor Owner { get; }

        private ParseInformation ParseInfo => Owner.ParseInfo;

        public void Visit()
        {
            Owner.Visit( Enable, Core.Token.Tokens_Record.Talkback );
            Owner.Visit( Talkback_Active_Time, Core.Token.Tokens_Record.Talkback_Active_Time );
            Owner.Visit( Talkback_Mute_Time, Core.Token.Tokens_Record.Talkback_Mute_Time );
            Owner.Visit( Talkback_High_Threshold, Core.Token.Tokens_Record.Talkback_High_Threshold );
            Owner.Visit( Talkback_Low_Threshold, Core.Token.Tokens_Record.Talkback_Low_Threshold );
            Owner.Visit( Talkback_Record_Head, Core.Token.Tokens_Record.Talkback_Record_Head );
        }

        /// <summary>
        /// Enable or Disable sets TalkBack.Enable, the flag that gates the sector-erase time check
        /// in Visitor_ADPCM.
        /// </summary>
        private void Enable( CodeVariableAssignStatement stmt )
        {
            string s;
            if (Owner.GetValue( stmt, out s ))
            {
                if( Owner.IsMatch( s, "Enable" ) )
                {
                    ParseInfo.Record.ADPCM.TalkBack.Enable = true;
                    return;
                }
                if( Owner.IsMatch( s, "Disable" ) )
                {
                    ParseInfo.Record.ADPCM.TalkBack.Enable = false;
                    return;
                }
                
                Owner.ERROR_INVALID_VALUE( stmt );
            }
        }

        /// <summary>
        /// The range is 0 to 2000 ms, checked before truncation, so 2000.4 fails and 1999.9 is
        /// stored as 1999.
        /// </summary>
        private void Talkback_Active_Time( CodeVariableAssignStatement stmt )
        {
            if (Owner.GetValue( stmt, out string s ))
            {
                if (Converter.TimeConverter.ConvertToMS( s, out float ms ) && ms >= 0 && ms <= 2000)
                {
                    ParseInfo.Record.ADPCM.TalkBack.ActiveTime = (int)ms;
                }
                else
                {
                    Owner.ERROR_INVALID_VALUE( stmt );
                }
            }
        }

        /// <summary>
        /// Uses the same 0 to 2000 ms limit as the active time and stores the result in MuteTime.
        /// </summary>
        private void Talkback_Mute_Time( CodeVariableAssignStatement stmt )
        {
            if (Owner.GetValue( stmt, out string s ))
            {
                if (Converter.TimeConverter.ConvertToMS( s, out float ms ) && ms >= 0 && ms <= 2000)
                {
                    ParseInfo.Record.ADPCM.TalkBack.MuteTime = (int)ms;
                }
                else
                {
                    Owner.ERROR_INVALID_VALUE( stmt );
                }
            }
        }

        /// <summary>
        /// Accepts 0 to 32767. Nothing ties the high threshold to the low one.
        /// </summary>
        private void Talkback_High_Threshold( CodeVariableAssignStatement stmt )
        {
            if (Owner.GetValue( stmt, out int v ))
            {
                if( v >= 0 && v < 32768 )
                {
                    ParseInfo.Record.ADPCM.TalkBack.HighThreshold = v;
                }
                else
                {
                    Owner.ERROR_INVALID_VALUE( stmt );
                }
            }
        }

        /// <summary>
        /// Uses the same 0 to 32767 range and stores the result in LowThreshold.
        /// </summary>
        private void Talkback_Low_Threshold( CodeVariableAssignStatement stmt )
        {
            if (Owner.GetValue( stmt, out int v ))
            {
                if( v >= 0 && v < 32768 )
                {
                    ParseInfo.Record.ADPCM.TalkBack.LowThreshold = v;
                }
                else
                {
                    Owner.ERROR_INVALID_VALUE( stmt );
                }
            }
        }

        /// <summary>
        /// Accepts 0 to 10000 ms. The stored head time becomes the lower bound for the ADPCM
        /// sector-erase time while talkback is enabled.
        /// </summary>
        private void Talkback_Record_Head( CodeVariableAssignStatement stmt )
        {
            if (Owner.GetValue( stmt, out string s ))
            {
                if (Converter.TimeConverter.ConvertToMS( s, out float ms ) && ms >= 0 && ms <= 10000)
                {
                    ParseInfo.Record.ADPCM.TalkBack.RecordHead = (int)ms;
                }
                else
                {
                    Owner.ERROR_INVALID_VALUE( stmt );
                }
            }
        }
    }
}
