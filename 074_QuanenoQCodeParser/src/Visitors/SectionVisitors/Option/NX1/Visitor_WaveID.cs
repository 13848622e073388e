/*
 * Reads the WaveID option keys through the base Visit(handler, token) dispatch. ID sets the TX and
 * RX flags of ParseInfo.Options.WaveID, and CommandCount stores a count from 1 to 38.
 */
#pragma warning disable 1591
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
	using CodeDom.QCode;
	using Core;
	using Core.Token;
	using Service;
	using System.Collections.Generic;
	using System.Text.RegularExpressions;

    internal class Visitor_WaveID : OptionItemVisitor
	{
		#region Constructors

		public Visitor_WaveID(OptionAndIOPinSectionsVisitor visitor)
			: base(visitor)
		{
			this.Service.TokenTable.AddRange(new string[]
			{
				Tokens_WaveID.ID,
				Tokens_WaveID.CommandCount
			});
		}

		#endregion

        #region 修飾 Methods

        public override void Visit()
        {
            Visit(
                this.ID,
                Tokens_WaveID.ID
                );
            Visit(
                this.CommandCount,
                Tokens_WaveID.CommandCount
                );
        }

        #endregion

        #region 工具

        void ID(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // The checks run single TX first, then single RX, then the combined forms. A match
                // only sets flags to true and never clears the other flag, so a value set earlier
                // stays.
                if (TX(value))
                {
                    ParseInfo.Options.WaveID.TX = true;
                    return;
                }

                if (RX(value))
                {
                    ParseInfo.Options.WaveID.RX = true;
                    return;
                }

                // Tx and Rx are accepted in either order, joined by "+" or "/" with optional
                // spaces or tabs and case-insensitive; e.g. "rx / tx" sets both flags.
                if (RX_TX(value) || TX_RX(value))
                {
                    ParseInfo.Options.WaveID.TX = true;
                    ParseInfo.Options.WaveID.RX = true;
                    return;
                }

                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// 1~38
        /// </summary>
        void CommandCount(CodeVariableAssignStatement stmt)
        {
            int value;
            if (GetValue(stmt, out value))
            {
                // e.g. 38 is accepted while 0 or 39 is invalid; a failed GetValue raises nothing
                // here.
                if (value >= 1 && value <= 38)
                {
                    ParseInfo.Options.WaveID.CommandCount = value;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        public bool TX(string value)
        {
            return IsMatch(value, "TX");
        }

        public bool RX(string value)
        {
            return IsMatch(value, "RX");
        }

        public bool TX_RX(string value)
        {
            return Regex.IsMatch(value, @"^Tx[ \t]*(\+|\/)[ \t]*Rx$", 
                RegexOptions.IgnoreCase);
        }

        public bool RX_TX(string value)
        {
            return Regex.IsMatch(value, @"^Rx[ \t]*(\+|\/)[ \t]*Tx$", 
                RegexOptions.IgnoreCase);
        }
        #endregion
    }
}
#pragma warning restore 1591
