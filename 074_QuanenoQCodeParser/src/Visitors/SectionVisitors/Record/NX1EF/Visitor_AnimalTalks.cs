/*
 * Reads two animal-talk settings into ParseInfo.Record.ADPCM.AnimalTalk. The constructor registers
 * both tokens with the service, and Visit binds each token to its handler through Owner.Visit.
 * Each handler stores the value or reports the statement with Owner.ERROR_INVALID_VALUE.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Record.NX1EF
{
    internal class Visitor_AnimalTalks
    {
        public Visitor_AnimalTalks( CodeVariableSectionVisitor visitor, CodeVariableAssignStmtService service )
        {
            Owner = visitor;
            service.TokenTable.AddRange(
                new string[]
                {
                    Core.Token.Tokens_Record.ADPCM_AnimalTalks,
                    Core.Token.Tokens_Record.ADPCM_AnimalTalk_Syllable
                } );
        }

        private CodeVariableSectionVisitor Owner { get; }

        private ParseInformation ParseInfo => Owner.ParseInfo;

        public void Visit()
        {
            Owner.Visit( Enable, Core.Token.Tokens_Record.ADPCM_AnimalTalks );
            Owner.Visit( Syllable, Core.Token.Tokens_Record.ADPCM_AnimalTalk_Syllable );
        }

        /// <summary>
        /// Only Enable or Disable is accepted. Any other keyword is reported and leaves
        /// AnimalTalk.Enable unchanged.
        /// </summary>
        private void Enable( CodeVariableAssignStatement stmt )
        {
            string s;
            if (Owner.GetValue( stmt, out s ))
            {
                if( Owner.IsMatch( s, "Enable" ) )
                {
                    ParseInfo.Record.ADPCM.AnimalTalk.Enable = true;
                    return;
                }

                if( Owner.IsMatch( s, "Disable" ) )
                {
                    ParseInfo.Record.ADPCM.AnimalTalk.Enable = false;
                    return;
                }
                
                Owner.ERROR_INVALID_VALUE( stmt );
            }
        }

        /// <summary>
        /// The syllable count must be 1 to 255, so 0 and 256 are both reported and not stored.
        /// </summary>
        private void Syllable( CodeVariableAssignStatement stmt )
        {
            if (Owner.GetValue( stmt, out int v ))
            {
                if( v >= 1 && v <= 255 )
                {
                    ParseInfo.Record.ADPCM.AnimalTalk.Syllable = v;
                }
                else
                {
                    Owner.ERROR_INVALID_VALUE( stmt );
                }
            }
        }
    }
}
