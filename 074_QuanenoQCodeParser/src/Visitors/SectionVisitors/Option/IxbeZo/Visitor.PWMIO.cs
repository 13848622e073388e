/*
 * Reads three PWM I/O frame-rate options and stores them in ParseInfo.PWMIO. Each handler fetches
 * its own statement from the service and returns silently when the statement is absent. Otherwise
 * it accepts only a fixed set of hertz values and reports ERROR_INVALID_VALUE for anything else,
 * including values GetHz cannot parse. The three handlers share no state, so their order in Visit
 * does not affect results.
 */
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.IxbeZo
{
    using Quaneno.QCode.Core.Project;
    using Quaneno.CodeDom.QCode;
    using Quaneno.QCode.Parser.Service;
    using Core.Token;

    class Visitor_PWMIO : OptionPinItemVisitor
    {
        #region Constructors (1) 

        public Visitor_PWMIO(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            this.Service.TokenTable.AddRange(
                Tokens_PWM.PWMIO_SW_FrameRate,
                Tokens_PWM.PWMIO_PB_FrameRate,
                Tokens_PWM.PWMIO_PD_FrameRate
                );
        }

        #endregion Constructors 

        #region Methods (4) 

        // Public Methods (1) 

        public override void Visit()
        {
            SW_FrameRate();
            PB_FrameRate();
            PD_FrameRate();
        }



        // Private Methods (3) 

        void SW_FrameRate()
        {
            CodeVariableAssignStatement stmt;
            // A missing statement is not an error, and the option keeps whatever value it already
            // had.
            if (!Service.GetStatement(Tokens_PWM.PWMIO_SW_FrameRate, out stmt))
            {
                return;
            }

            double hz;
            if (CodeVariableAssignStmtService.GetHz(stmt, out hz))
            {
                // The software frame rate must be exactly 61, 122 or 244 Hz, and the double is
                // stored as an int.
                if (hz == 61 ||
                    hz == 122 ||
                    hz == 244)
                {
                    ParseInfo.PWMIO.SW_PWMIO_Frame_Rate = (int)hz;
                    return;
                }
            }

            ERROR_INVALID_VALUE(stmt);
        }

        void PB_FrameRate()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_PWM.PWMIO_PB_FrameRate, out stmt))
            {
                return;
            }

            double hz;
            if (CodeVariableAssignStmtService.GetHz(stmt, out hz))
            {
                // Hardware rates are given in hertz but stored in kilohertz: 7800 Hz is stored as
                // 7.8 and 62500 Hz as 62.5.
                if (hz == 7800)
                {
                    ParseInfo.PWMIO.HW_PWMIO_PB_Frame_Rate = 7.8f;
                    return;
                }
                if (hz == 62500)
                {
                    ParseInfo.PWMIO.HW_PWMIO_PB_Frame_Rate = 62.5f;
                    return;
                }
            }

            ERROR_INVALID_VALUE(stmt);
        }

        void PD_FrameRate()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_PWM.PWMIO_PD_FrameRate, out stmt))
            {
                return;
            }

            double hz;
            if (CodeVariableAssignStmtService.GetHz(stmt, out hz))
            {
                // Accepts the same two rates as PB_FrameRate and writes them to the PD field.
                if (hz == 7800)
                {
                    ParseInfo.PWMIO.HW_PWMIO_PD_Frame_Rate = 7.8f;
                    return;
                }
                if (hz == 62500)
                {
                    ParseInfo.PWMIO.HW_PWMIO_PD_Frame_Rate = 62.5f;
                    return;
                }
            }

            ERROR_INVALID_VALUE(stmt);
        }

        #endregion Methods 
    }
}
