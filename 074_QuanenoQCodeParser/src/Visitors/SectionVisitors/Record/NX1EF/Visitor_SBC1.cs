/*
 * Reads the SBC-1 recording settings into ParseInfo.Record.SBC1. The constructor registers the
 * four tokens with the service, and Visit binds each token to its handler through Owner.Visit.
 * Each handler stores a keyword code or a bounded time, or reports the statement through
 * Owner.ERROR_INVALID_VALUE. SE_Time depends on the Erase flag, which Realtime_Erasing sets and
 * which Visit registers first.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Record.NX1EF
{
    internal class Visitor_SBC1
    {
        public Visitor_SBC1( CodeVariableSectionVisitor visitor, CodeVariableAssignStmtService service )
        {
            Owner = visitor;
            service.TokenTable.AddRange(
                new string[]
                {
                    Core.Token.Tokens_Record.SBC1_DRC_Type,
                    Core.Token.Tokens_Record.SBC1_EQ_Type,
                    Core.Token.Tokens_Record.SBC1_Realtime_Erasing,
                    Core.Token.Tokens_Record.SBC1_SE_Time
                } );
        }
        private CodeVariableSectionVisitor Owner { get; }

        private ParseInformation ParseInfo => Owner.ParseInfo;

        public void Visit()
        {
            Owner.Visit( DRC_Type, Core.Token.Tokens_Record.SBC1_DRC_Type );
            Owner.Visit( EQ_Type, Core.Token.Tokens_Record.SBC1_EQ_Type );
            Owner.Visit( Realtime_Erasing, Core.Token.Tokens_Record.SBC1_Realtime_Erasing );
            Owner.Visit( SE_Time, Core.Token.Tokens_Record.SBC1_SE_Time );
        }

        /// <summary>
        /// TYPE0, TYPE1 and TYPE2 select DRC codes 0, 1 and 2. Other text is reported and DRC keeps
        /// its value.
        /// </summary>
        private void DRC_Type( CodeVariableAssignStatement stmt )
        {
            string s;
            if (Owner.GetValue( stmt, out s ))
            {
                if( Owner.IsMatch( s, "TYPE0" ) )
                {
                    ParseInfo.Record.SBC1.DRC = 0;
                    return;
                }
                if( Owner.IsMatch( s, "TYPE1" ) )
                {
                    ParseInfo.Record.SBC1.DRC = 1;
                    return;
                }
                if( Owner.IsMatch( s, "TYPE2" ) )
                {
                    ParseInfo.Record.SBC1.DRC = 2;
                    return;
                }

                Owner.ERROR_INVALID_VALUE( stmt );
            }
        }


        /// <summary>
        /// TYPE0 and TYPE1 give EQ codes 0 and 1, and Custom gives 2. TYPE2 is not accepted here.
        /// </summary>
        private void EQ_Type( CodeVariableAssignStatement stmt )
        {
            string s;
            if (Owner.GetValue( stmt, out s ))
            {
                if( Owner.IsMatch( s, "TYPE0" ) )
                {
                    ParseInfo.Record.SBC1.EQ = 0;
                    return;
                }
                if( Owner.IsMatch( s, "TYPE1" ) )
                {
                    ParseInfo.Record.SBC1.EQ = 1;
                    return;
                }
                if( Owner.IsMatch( s, "Custom" ) )
                {
                    ParseInfo.Record.SBC1.EQ = 2;
                    return;
                }

                Owner.ERROR_INVALID_VALUE( stmt );
            }
        }

        /// <summary>
        /// Enable or Disable sets Erase. SE_Time refuses every value while Erase is false.
        /// </summary>
        private void Realtime_Erasing( CodeVariableAssignStatement stmt )
        {
            string s;
            if (Owner.GetValue( stmt, out s ))
            {
                if( Owner.IsMatch( s, "Enable" ) )
                {
                    ParseInfo.Record.SBC1.Erase = true;
                    return;
                }
                if( Owner.IsMatch( s, "Disable" ) )
                {
                    ParseInfo.Record.SBC1.Erase = false;
                    return;
                }

                Owner.ERROR_INVALID_VALUE( stmt );
            }
        }

        /// <summary>
        /// When erasing is off, the statement is reported without its value being read. Otherwise
        /// the time must lie within 1 to 700 ms before truncation, so 700.5 fails and 1.9 is stored
        /// as 1.
        /// </summary>
        private void SE_Time( CodeVariableAssignStatement stmt )
        {
           
            if( !ParseInfo.Record.SBC1.Erase )
            {
                Owner.ERROR_INVALID_VALUE( stmt );
                return;
            }
            
            if (Owner.GetValue( stmt, out string s ))
            {
                if (ParseInfo.Record.SBC1.Erase && Converter.TimeConverter.ConvertToMS(s, out float ms) && ms >= 1 && ms <= 700)
                {
                    ParseInfo.Record.SBC1.SectorEraseMaxTime = (int) ms;
                }
                else
                {
                    Owner.ERROR_INVALID_VALUE( stmt );
                }
            }
        }
    }
}
