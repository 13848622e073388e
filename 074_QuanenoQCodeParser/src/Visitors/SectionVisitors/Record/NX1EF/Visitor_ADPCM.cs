/*
 * Reads the ADPCM recording settings of a record section into ParseInfo.Record.ADPCM and its
 * TalkBack block. The constructor adds the thirteen tokens to the service's token table, and Visit
 * pairs each token with a handler through Owner.Visit. Each handler fetches the assigned value
 * with Owner.GetValue and checks it against a fixed keyword set or a numeric range. A valid value
 * is written to one field, and anything else goes to Owner.ERROR_INVALID_VALUE. SE_Time is the one
 * handler that reads other fields: its limit comes from the stored sample rate and its extra check
 * from the stored talkback settings.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Record.NX1EF
{
    internal class Visitor_ADPCM
    {
        public Visitor_ADPCM( CodeVariableSectionVisitor visitor, CodeVariableAssignStmtService service )
        {
            Owner = visitor;
            // Visit hands this same set of thirteen tokens to Owner.Visit.
            service.TokenTable.AddRange(
                new string[]
                {
                    Core.Token.Tokens_Record.ADPCM_Play_Type,
                    Core.Token.Tokens_Record.ADPCM_Play_EQ,
                    Core.Token.Tokens_Record.ADPCM_SampleRate,
                    Core.Token.Tokens_Record.ADPCM_DRC_Type,
                    Core.Token.Tokens_Record.ADPCM_EQ_Type,
                    Core.Token.Tokens_Record.ADPCM_Realtime_Erasing,
                    Core.Token.Tokens_Record.ADPCM_SE_Time,
                    Core.Token.Tokens_Record.ADPCM_Talkback,
                    Core.Token.Tokens_Record.ADPCM_Talkback_High_Threshold,
                    Core.Token.Tokens_Record.ADPCM_Talkback_Low_Threshold,
                    Core.Token.Tokens_Record.ADPCM_Talkback_Active_Time,
                    Core.Token.Tokens_Record.ADPCM_Talkback_Mute_Time,
                    Core.Token.Tokens_Record.ADPCM_Talkback_Record_Head
                } );
        }

        private CodeVariableSectionVisitor Owner { get; }

        private ParseInformation ParseInfo => Owner.ParseInfo;

        public void Visit()
        {
            // Play_Type and DRC_Type both go to DRC_Type, and Play_EQ and EQ_Type both go to
            // EQ_Type, so each pair writes the same ADPCM.DRC or ADPCM.EQ field and the value
            // stored last stays. SampleRate is registered ahead of SE_Time, which reads the stored
            // rate. The talkback entries that SE_Time's check reads are registered after it.
            Owner.Visit( DRC_Type, Core.Token.Tokens_Record.ADPCM_Play_Type );
            Owner.Visit( EQ_Type, Core.Token.Tokens_Record.ADPCM_Play_EQ );
            Owner.Visit( SampleRate, Core.Token.Tokens_Record.ADPCM_SampleRate );
            Owner.Visit( DRC_Type, Core.Token.Tokens_Record.ADPCM_DRC_Type );
            Owner.Visit( EQ_Type, Core.Token.Tokens_Record.ADPCM_EQ_Type );
            Owner.Visit( Realtime_Erasing, Core.Token.Tokens_Record.ADPCM_Realtime_Erasing );
            Owner.Visit( SE_Time, Core.Token.Tokens_Record.ADPCM_SE_Time );
            Owner.Visit( Talkback, Core.Token.Tokens_Record.ADPCM_Talkback );
            Owner.Visit( Talkback_High_Threshold, Core.Token.Tokens_Record.ADPCM_Talkback_High_Threshold );
            Owner.Visit( Talkback_Active_Time, Core.Token.Tokens_Record.ADPCM_Talkback_Active_Time );
            Owner.Visit( Talkback_Mute_Time, Core.Token.Tokens_Record.ADPCM_Talkback_Mute_Time );
            Owner.Visit( Talkback_Low_Threshold, Core.Token.Tokens_Record.ADPCM_Talkback_Low_Threshold );
            Owner.Visit( Talkback_Record_Head, Core.Token.Tokens_Record.ADPCM_Talkback_Record_Head );
        }

        /// <summary>
        /// Maps TYPE0, TYPE1 and TYPE2 to DRC codes 0, 1 and 2. Any other text is reported and DRC
        /// keeps its old value. When GetValue fails, nothing is stored or reported here.
        /// </summary>
        private void DRC_Type( CodeVariableAssignStatement stmt )
        {
            string s;
            if (Owner.GetValue( stmt, out s ))
            {
                if( Owner.IsMatch( s, "TYPE0" ) )
                {
                    ParseInfo.Record.ADPCM.DRC = 0;
                    return;
                }
                if( Owner.IsMatch( s, "TYPE1" ) )
                {
                    ParseInfo.Record.ADPCM.DRC = 1;
                    return;
                }
                if( Owner.IsMatch( s, "TYPE2" ) )
                {
                    ParseInfo.Record.ADPCM.DRC = 2;
                    return;
                }

                Owner.ERROR_INVALID_VALUE( stmt );
            }
        }


        /// <summary>
        /// TYPE0 gives EQ code 0 and TYPE1 gives 1. Code 2 is chosen by the keyword Custom, not by
        /// TYPE2. Other text is reported and EQ is left unchanged.
        /// </summary>
        private void EQ_Type( CodeVariableAssignStatement stmt )
        {
            string s;
            if (Owner.GetValue( stmt, out s ))
            {
                if( Owner.IsMatch( s, "TYPE0" ) )
                {
                    ParseInfo.Record.ADPCM.EQ = 0;
                    return;
                }
                if( Owner.IsMatch( s, "TYPE1" ) )
                {
                    ParseInfo.Record.ADPCM.EQ = 1;
                    return;
                }
                if( Owner.IsMatch( s, "Custom" ) )
                {
                    ParseInfo.Record.ADPCM.EQ = 2;
                    return;
                }

                Owner.ERROR_INVALID_VALUE( stmt );
            }
        }

        /// <summary>
        /// Only Enable and Disable are accepted, and they set ADPCM.Erase.
        /// </summary>
        private void Realtime_Erasing( CodeVariableAssignStatement stmt )
        {
            string s;
            if (Owner.GetValue( stmt, out s ))
            {
                if( Owner.IsMatch( s, "Enable" ) )
                {
                    ParseInfo.Record.ADPCM.Erase = true;
                    return;
                }
                if( Owner.IsMatch( s, "Disable" ) )
                {
                    ParseInfo.Record.ADPCM.Erase = false;
                    return;
                }
                
                Owner.ERROR_INVALID_VALUE( stmt );
            }
        }

        /// <summary>
        /// Only 8000, 10000 and 12000 are stored, and the stored SR picks the SE_Time limit. For
        /// example, 11025 is reported and SR is left as it was.
        /// </summary>
        private void SampleRate( CodeVariableAssignStatement stmt )
        {
            if (Owner.GetValue( stmt, out int init ))
            {
                if( init == 8000 || init == 10000 || init == 12000 )
                {
                    ParseInfo.Record.ADPCM.SR = init;
                }
                else
                {
                    Owner.ERROR_INVALID_VALUE( stmt );
                }
            }
        }

        /// <summary>
        /// Converts the value to milliseconds and truncates it to an int. It is accepted only
        /// within 1 to 470 for SR 12000, 1 to 560 for 10000 or 1 to 700 for 8000, and only if
        /// IsValaidValue passes.
        /// </summary>
        private void SE_Time( CodeVariableAssignStatement stmt )
        {
            if (Owner.GetValue( stmt, out string s ))
            {
                if (Converter.TimeConverter.ConvertToMS( s, out float ms ))
                {
                    // The ranges are checked on the truncated value. 470.9 ms becomes 470 and
                    // passes at 12000, while 0.5 ms becomes 0 and is rejected.
                    int ms_i = (int)ms;
                    // Each branch tests SR first, so IsValaidValue runs at most once, in the
                    // branch for the stored rate. Any SR other than the three rates ends in the
                    // error branch.
                    if( ParseInfo.Record.ADPCM.SR == 12000 && ms_i >= 1 && ms_i <= 470 && IsValaidValue( ms_i ) )
                    {
                        ParseInfo.Record.ADPCM.SectorEraseMaxTime = ms_i;
                    }
                    else if( ParseInfo.Record.ADPCM.SR == 10000 && ms_i >= 1 && ms_i <= 560 && IsValaidValue( ms_i ) )
                    {
                        ParseInfo.Record.ADPCM.SectorEraseMaxTime = ms_i;
                    }
                    else if( ParseInfo.Record.ADPCM.SR == 8000 && ms_i >= 1 && ms_i <= 700 && IsValaidValue( ms_i ) )
                    {
                        ParseInfo.Record.ADPCM.SectorEraseMaxTime = ms_i;
                    }
                    else
                    {
                        Owner.ERROR_INVALID_VALUE( stmt );
                    }
                }
                else
                {
                    // Text the time converter cannot parse is reported the same way as an
                    // out-of-range time.
                    Owner.ERROR_INVALID_VALUE( stmt );
                }
            }
        }

        /// <summary>
        /// With talkback enabled, a time shorter than TalkBack.RecordHead fails. Before returning
        /// false, it writes RecordHead into SectorEraseMaxTime, so that field holds RecordHead even
        /// though SE_Time then reports the statement. Example: RecordHead 200, SR 12000 and a value
        /// of 100 ms leave SectorEraseMaxTime at 200 and raise an error. With talkback disabled,
        /// every value passes.
        /// </summary>
        private bool IsValaidValue(int value)
        {
            if( ParseInfo.Record.ADPCM.TalkBack.Enable && value < ParseInfo.Record.ADPCM.TalkBack.RecordHead)
            {
                ParseInfo.Record.ADPCM.SectorEraseMaxTime = ParseInfo.Record.ADPCM.TalkBack.RecordHead;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets TalkBack.Enable, the flag IsValaidValue reads.
        /// </summary>
        private void Talkback( CodeVariableAssignStatement stmt )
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
        /// The range is 0 to 80000 ms, checked before truncation, so 80000.5 fails and 0.9 passes
        /// and is stored as 0.
        /// </summary>
        private void Talkback_Active_Time( CodeVariableAssignStatement stmt )
        {
            if (Owner.GetValue( stmt, out string s ))
            {
                if (Converter.TimeConverter.ConvertToMS( s, out float ms ) && ms >= 0 && ms <= 80000)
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
        /// Uses the same 0 to 80000 ms rule as the active time and stores the result in MuteTime.
        /// </summary>
        private void Talkback_Mute_Time( CodeVariableAssignStatement stmt )
        {
            
            if (Owner.GetValue( stmt, out string s ))
            {
                if (Converter.TimeConverter.ConvertToMS( s, out float ms ) && ms >= 0 && ms <= 80000)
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
        /// Accepts 0 to 32767 and reports 32768 and negatives. Nothing checks the high threshold
        /// against the low one.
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
        /// Uses the same 0 to 32767 range as the high threshold.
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
        /// Accepts 0 to 10000 ms. The stored value becomes the lower bound IsValaidValue enforces
        /// on SE_Time while talkback is enabled.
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
