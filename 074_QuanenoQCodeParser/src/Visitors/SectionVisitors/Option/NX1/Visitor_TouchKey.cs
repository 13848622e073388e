/*
 * Reads the touch-key option keys and stores accepted values in ParseInfo.TouchKey, reporting
 * ERROR_INVALID_VALUE otherwise. Debounce goes through the base Visit(handler, token) dispatch,
 * while the other five keys are fetched directly with Service.GetStatement and skipped when no
 * statement is found. Every time key is read with GetMS as milliseconds, and all of them except
 * FrameRate_Sleep are converted to seconds before the range check.
 */
#pragma warning disable 1591
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
	using Service;

	/// <summary>
	/// TouchKey
	/// </summary>
    internal class Visitor_TouchKey : OptionItemVisitor
	{
		#region Constructors

		/// <summary>
		/// Registers all six touch-key names in the service's token table.
		/// </summary>
		public Visitor_TouchKey(OptionAndIOPinSectionsVisitor visitor)
			: base(visitor)
		{
			this.Service.TokenTable.AddRange(new string[]
			{
				Core.Token.Tokens_TouchKey.AutoJudge_Calibrate,
				Core.Token.Tokens_TouchKey.AutoJudge_Calibrate_Sleep,
				Core.Token.Tokens_TouchKey.Debounce,
				Core.Token.Tokens_TouchKey.Enforce_Calibrate,
				Core.Token.Tokens_TouchKey.FrameRate_Sleep,
				Core.Token.Tokens_TouchKey.IdleToSleep
			});
		}

		#endregion

        #region 修飾される

        public override void Visit()
        {
            AutoJudge_Calibrate();
            AutoJudge_Calibrate_Sleep();
            Visit(
                this.Debounce,
                Core.Token.Tokens_TouchKey.Debounce
                );
            Enforce_Calibrate();
            FrameRate_Sleep();
            IdleToSleep();
        }

        #endregion

        #region Debounce
        void AutoJudge_Calibrate()
        {
            CodeDom.QCode.CodeVariableAssignStatement stmt;
            if (!this.Service.GetStatement(Core.Token.Tokens_TouchKey.AutoJudge_Calibrate, out stmt))
                return;

            float ms;
            if (CodeVariableAssignStmtService
                .GetMS(stmt, out ms))
            {
                // Converted to seconds and kept as a float, so 1500 ms becomes 1.5 s; the other
                // second-based keys truncate to int instead.
                ms /= 1000;
                //  Range: 1~8 s, Step: 0.5 s
                if (ms >= 1 && ms <= 8)
                {
                    ParseInfo.TouchKey.AutoCalibrateTime = ms;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        void AutoJudge_Calibrate_Sleep()
        {
            CodeDom.QCode.CodeVariableAssignStatement stmt;
            if (!this.Service.GetStatement(Core.Token.Tokens_TouchKey.AutoJudge_Calibrate_Sleep, out stmt))
                return;

            float ms;
            if (CodeVariableAssignStmtService
                .GetMS(stmt, out ms))
            {
                // The 8..60 check runs on the unrounded seconds before the int cast, e.g. 9500 ms
                // → 9.5 s → stored 9; a failed read also reaches the error below.
                ms /= 1000;
                //  Range: 8~60 s, Step: 2 s
                if (ms >= 8 && ms <= 60)
                {
                    ParseInfo.TouchKey.AutoCalibrateSleepTime = (int)ms;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        void Debounce(CodeDom.QCode.CodeVariableAssignStatement stmt)
        {
            //{
            //     0="TouchSlider_Level_0";0,
            //     1="TouchSlider_Level_1";1,
            //     2="TouchSlider_Level_2";2,
            //     3="TouchSlider_Level_3";3,
            //     4="TouchSlider_Level_4";4,
            //     5="TouchSlider_Level_5";5,
            //     6="TouchSlider_Level_6";6,
            //     7="TouchSlider_Level_7";7
            //}[FF]
            int value;
            // 0..7 maps directly onto Core.Debounce by numeric cast; 8 or a negative number is
            // invalid. A failed GetValue raises nothing here.
            if (GetValue(stmt, out value))
            {
                //  Range: 0~7
                if (value >= 0 && value <= 7)
                {
                    ParseInfo.TouchKey.Debounce = (Core.Debounce)value;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        void Enforce_Calibrate()
        {
            CodeDom.QCode.CodeVariableAssignStatement stmt;
            if (!this.Service.GetStatement(Core.Token.Tokens_TouchKey.Enforce_Calibrate, out stmt))
                return;

            float ms;
            if (CodeVariableAssignStmtService
                .GetMS(stmt, out ms))
            {
                // Range 4..120 s inclusive, checked before truncation; e.g. 3999 ms is 3.999 s and
                // invalid.
                ms /= 1000;
                //  Range: 4~120 s, Step: 4 s
                if (ms >= 4 && ms <= 120)
                {
                    ParseInfo.TouchKey.EnforceCalibrateTime = (int)ms;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        void FrameRate_Sleep()
        {
            CodeDom.QCode.CodeVariableAssignStatement stmt;
            if (!this.Service.GetStatement(Core.Token.Tokens_TouchKey.FrameRate_Sleep, out stmt))
                return;

            float ms;
            // Compared in milliseconds with no conversion, and only the exact values 50, 100 and
            // 500 pass; 200 ms is invalid.
            if (CodeVariableAssignStmtService
                .GetMS(stmt, out ms))
            {
                //{
                //     0="TouchSleepTime_0";50,     //       50, 20ms/Frame
                //     1="TouchSleepTime_1";100,    //      100, 10ms/Frame
                //     2="TouchSleepTime_2";500     //      500,  2ms/Frame
                //}[500]
                if (ms == 50 || ms == 100 || ms == 500)
                {
                    ParseInfo.TouchKey.SleepTime = (int)ms;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        void IdleToSleep()
        {
            CodeDom.QCode.CodeVariableAssignStatement stmt;
            if (!this.Service.GetStatement(Core.Token.Tokens_TouchKey.IdleToSleep, out stmt))
                return;

            float ms;
            if (CodeVariableAssignStmtService
                .GetMS(stmt, out ms))
            {
                // e.g. 16000 ms gives 16 s and is accepted, while 16500 ms gives 16.5 s and is
                // rejected.
                ms /= 1000;
                //  1~16 s, Step: 1 s
                if (ms >= 1 && ms <= 16)
                {
                    ParseInfo.TouchKey.IdelToSleepTime = (int)ms;
                    return;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }
        #endregion
    }
}
#pragma warning restore 1591
