/*
 * Reads the SPI flash option statements of a parsed option section and records the chosen modes,
 * erase time limits, XIP mode and PB4/PB5 power source in ParseInfo.Options.SPIFlash. The
 * constructor registers the handled token names, and Visit then hands each token to a handler that
 * reads the statement's value, checks it and stores the matching enum or number, or reports
 * ERROR_INVALID_VALUE. SPI0 data mode can come from three keys and code mode from two, and the
 * less specific key rejects itself when a more specific one is present. Once every handler has
 * run, Visit frees or claims port pins based on the final SPI0 and SPI1 data modes.
 */
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1EF
{
    using Quaneno.CodeDom.QCode;
    using Quaneno.Core;
    using Quaneno.QCode.Core;
    using Quaneno.QCode.Core.Token;
    using Quaneno.QCode.Parser.Service;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Visitor_SPI
    /// </summary>
    internal class Visitor_SPI : OptionItemVisitor
    {
        public Visitor_SPI(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // Registers the twelve SPI option tokens with the shared service, matching the twelve
            // tokens that Visit dispatches below.
            Service.TokenTable.AddRange(new string[]
            {
                Tokens_SPI.SPI_Access,
                Tokens_SPI.SPI_Data_Access,
                Tokens_SPI.SPI0_Data_Access,
                Tokens_SPI.SPI1_Datat_Access,
                Tokens_SPI.SPI_Code_Access,
                Tokens_SPI.SPI0_Code_Access,
                Tokens_SPI.SPI0_BE_MaxTime,
                Tokens_SPI.SPI0_SE_MaxTime,
                Tokens_SPI.SPI1_BE_MaxTime,
                Tokens_SPI.SPI1_SE_MaxTime,
                Tokens_SPI.XIP,
                Tokens_SPI.PB4PB5_POWER_SORCE,
            });
        }

        public override void Visit()
        {
            // Each call pairs a token with its handler. For SPI0 data mode the precedence is
            // SPI0_Data_Access over SPI_Data_Access over SPI_Access, because the weaker handlers
            // report an error and store nothing when a stronger key exists. As a result, only one
            // of the three ever assigns the mode.
            Visit(SPI_Access, Tokens_SPI.SPI_Access);
            Visit(SPI_Data_Access, Tokens_SPI.SPI_Data_Access);
            Visit(SPI0_Data_Access, Tokens_SPI.SPI0_Data_Access);
            Visit(SP1_Data_Access, Tokens_SPI.SPI1_Datat_Access);
            Visit(SPI_Code_Access, Tokens_SPI.SPI_Code_Access);
            Visit(SPI0_Code_Access, Tokens_SPI.SPI0_Code_Access);
            Visit(SP0_BlockErase, Tokens_SPI.SPI0_BE_MaxTime);
            Visit(SP0_SectorErase, Tokens_SPI.SPI0_SE_MaxTime);
            Visit(SP1_BlockErase, Tokens_SPI.SPI1_BE_MaxTime);
            Visit(SP1_SectorErase, Tokens_SPI.SPI1_SE_MaxTime);
            Visit(XIP, Tokens_SPI.XIP);
            Visit(PB4PB5_POWER, Tokens_SPI.PB4PB5_POWER_SORCE);

            // This step must follow the handlers, since it reads the SPI0 data mode they left
            // behind. For example, Single releases PB4 and PB5 and keeps PB0 to PB3, while Disable
            // releases all six pins and Quad_144 releases none.
            if (ParseInfo.Options.SPIFlash.SPI0.DataAccessMode != SPIModeOption.Quad_144)
            {
                PinManager.ReleasePin(new IoPin(MicronPort.PORTB, 4));
                PinManager.ReleasePin(new IoPin(MicronPort.PORTB, 5));

                if (ParseInfo.Options.SPIFlash.SPI0.DataAccessMode == SPIModeOption.Disable)
                {
                    PinManager.ReleasePin(new IoPin(MicronPort.PORTB, 0));
                    PinManager.ReleasePin(new IoPin(MicronPort.PORTB, 1));
                    PinManager.ReleasePin(new IoPin(MicronPort.PORTB, 2));
                    PinManager.ReleasePin(new IoPin(MicronPort.PORTB, 3));
                }
            }

            // Any SPI1 mode other than Disable claims PA12 to PA15 for SPI. A disabled SPI1 leaves
            // those pins untouched.
            if (ParseInfo.Options.SPIFlash.SPI1.DataAccessMode != SPIModeOption.Disable)
            {
                PinManager.SetPin(new IoPin(MicronPort.PORTA, 12), IOPinUsedType.SPI, false);
                PinManager.SetPin(new IoPin(MicronPort.PORTA, 13), IOPinUsedType.SPI, false);
                PinManager.SetPin(new IoPin(MicronPort.PORTA, 14), IOPinUsedType.SPI, false);
                PinManager.SetPin(new IoPin(MicronPort.PORTA, 15), IOPinUsedType.SPI, false);
            }
        }

        #region setvalue
        /// <summary>
        /// Each helper below only answers whether the text matches one or two literal mode names
        /// through IsMatch. Storing the mode is left to the handlers.
        /// </summary>
        private bool Disable(string value)
        {
            return IsMatch(value, "Disable");
        }

        private bool Single(string value)
        {
            return IsMatch(value, "Single");
        }

        private bool Line_3(string value)
        {
            return IsMatch(value, "Single_3Wire");
        }

        private bool Dual(string value)
        {
            // Used for data access, where both plain "Dual" and "Dual_112" lead to Dual_112.
            // "Dual_122" fails this test.
            return IsMatch(value, "Dual") || IsMatch(value, "Dual_112");
        }

        private bool Dual_122(string value)
        {
            // Plain "Dual" also passes here. The code access handlers test Dual_112 first, which
            // only accepts "Dual_112", so a bare "Dual" ends up as Dual_122 for code access.
            return IsMatch(value, "Dual") || IsMatch(value, "Dual_122");
        }

        private bool Dual_112(string value)
        {
            return IsMatch(value, "Dual_112");
        }

        private bool Quad(string value)
        {
            // Both "Quad" and "Quad_144" are accepted. The handlers then decide on Quad_144
            // according to chip support.
            return IsMatch(value, "Quad") || IsMatch(value, "Quad_144");
        }
        #endregion

        #region handle
        /// <summary>
        /// for spi0
        /// </summary>
        private void SPI_Access(CodeVariableAssignStatement stmt)
        {
            string value;
            // If GetValue yields no value, the handler returns without storing anything or
            // reporting an error itself.
            if (!GetValue(stmt, out value))
            {
                return;
            }

            // This is the least specific SPI0 data key, so it yields to either of the other two.
            // When one of them is present, this statement is reported and the mode is left for
            // that handler to set.
            if (Service.Contains(Tokens_SPI.SPI_Data_Access) || Service.Contains(Tokens_SPI.SPI0_Data_Access))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }

            if (Disable(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Disable;
                return;
            }
            if (Line_3(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Line_3;
                return;
            }
            if (Single(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Single;
                return;
            }
            if (Dual(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Dual_112;
                return;
            }
            // Quad is stored as Quad_144 only when the current chip supports QUADSPI. Otherwise
            // the mode is set to Dual_112, control falls through, and the statement is still
            // reported invalid.
            if (Quad(value))
            {
                if (ParseInfo.CurrentChip.Supports(HardwareFunction.QUADSPI))
                {
                    ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Quad_144;
                    return;
                }
                else
                {
                    ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Dual_112;
                }
            }
            // This point is reached when no name matched, or after the Quad fallback above.
            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// for spi0
        /// </summary>
        private void SPI_Data_Access(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
            {
                return;
            }
            // This key yields only to SPI0_Data_Access. A SPI_Access statement present at the same
            // time is the one that gets rejected, in its own handler.
            if (Service.Contains(Tokens_SPI.SPI0_Data_Access))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }

            if (Disable(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Disable;
                return;
            }
            if (Line_3(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Line_3;
                return;
            }
            if (Single(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Single;
                return;
            }
            if (Dual(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Dual_112;
                return;
            }
            if (Quad(value))
            {
                if (ParseInfo.CurrentChip.Supports(HardwareFunction.QUADSPI))
                {
                    ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Quad_144;
                    return;
                }
                else
                {
                    ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Dual_112;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// As the most specific SPI0 data key, it runs no precedence check. Otherwise it maps
        /// values the same way as the two handlers above.
        /// </summary>
        private void SPI0_Data_Access(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
            {
                return;
            }
            if (Disable(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Disable;
                return;
            }
            if (Line_3(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Line_3;
                return;
            }
            if (Single(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Single;
                return;
            }
            if (Dual(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Dual_112;
                return;
            }
            if (Quad(value))
            {
                if (ParseInfo.CurrentChip.Supports(HardwareFunction.QUADSPI))
                {
                    ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Quad_144;
                    return;
                }
                else
                {
                    ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Dual_112;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// This handler stores into SPI1 and has no Quad branch, so "Quad" or "Quad_144" here is
        /// reported invalid. The accepted values are Disable, Single_3Wire, Single and the two Dual
        /// spellings.
        /// </summary>
        private void SP1_Data_Access(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
            {
                return;
            }

            if (Disable(value))
            {
                ParseInfo.Options.SPIFlash.SPI1.DataAccessMode = SPIModeOption.Disable;
                return;
            }
            if (Line_3(value))
            {
                ParseInfo.Options.SPIFlash.SPI1.DataAccessMode = SPIModeOption.Line_3;
                return;
            }
            if (Single(value))
            {
                ParseInfo.Options.SPIFlash.SPI1.DataAccessMode = SPIModeOption.Single;
                return;
            }
            if (Dual(value))
            {
                ParseInfo.Options.SPIFlash.SPI1.DataAccessMode = SPIModeOption.Dual_112;
                return;
            }
            ERROR_INVALID_VALUE(stmt);
        }


        /// <summary>
        /// for spi0
        /// </summary>
        private void SPI_Code_Access(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
            {
                return;
            }
            // This code mode key yields to SPI0_Code_Access in the same way as the data keys.
            // Disable is not among the accepted code modes.
            if (Service.Contains(Tokens_SPI.SPI0_Code_Access))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }
            if (Single(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Single;
                return;
            }
            if (Line_3(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Line_3;
                return;
            }
            // Dual_112 must be tested before Dual_122, because Dual_122 also accepts "Dual_112"...
            // no, it accepts plain "Dual". With this order, "Dual_112" maps to Dual_112 and "Dual"
            // or "Dual_122" maps to Dual_122.
            if (Dual_112(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Dual_112;
                return;
            }
            if (Dual_122(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Dual_122;
                return;
            }
            // Without QUADSPI support, the code mode falls back to Single rather than Dual_112,
            // and the statement is still reported invalid.
            if (Quad(value))
            {
                if (ParseInfo.CurrentChip.Supports(HardwareFunction.QUADSPI))
                {
                    ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Quad_144;
                    return;
                }
                else
                {
                    ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Single;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// This is the specific SPI0 code key, with the same mapping as SPI_Code_Access and no
        /// precedence check.
        /// </summary>
        private void SPI0_Code_Access(CodeVariableAssignStatement stmt)
        {
            string value;
            if (!GetValue(stmt, out value))
            {
                return;
            }
            if (Single(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Single;
                return;
            }
            if (Line_3(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Line_3;
                return;
            }
            if (Dual_112(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Dual_112;
                return;
            }
            if (Dual_122(value))
            {
                ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Dual_122;
                return;
            }
            if (Quad(value))
            {
                if (ParseInfo.CurrentChip.Supports(HardwareFunction.QUADSPI))
                {
                    ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Quad_144;
                    return;
                }
                else
                {
                    ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Single;
                }
            }
            ERROR_INVALID_VALUE(stmt);
        }

        /// <summary>
        /// for spi0
        /// </summary>
        private void SP0_BlockErase(CodeVariableAssignStatement stmt)
        {
            float value;
            // The value is read as milliseconds and must lie within 1 to 10000 inclusive. It is
            // truncated when stored, so 2.9 becomes 2. A value that cannot be read or is out of
            // range is reported and leaves the old setting in place.
            if (CodeVariableAssignStmtService.GetMS(stmt, out value) && (value >= 1 && value <= 10000))
            {
                ParseInfo.Options.SPIFlash.SPI0.BlockEraseMaxTime = (int)value;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// for spi0
        /// </summary>
        private void SP0_SectorErase(CodeVariableAssignStatement stmt)
        {
            float value;
            // The sector erase limit has a tighter range of 1 to 1000 ms. Like the block limit, it
            // is truncated to int.
            if (CodeVariableAssignStmtService.GetMS(stmt, out value) && (value >= 1 && value <= 1000))
            {
                ParseInfo.Options.SPIFlash.SPI0.SectorEraseMaxTime = (int)value;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void SP1_BlockErase(CodeVariableAssignStatement stmt)
        {
            float value;
            // The SPI1 block erase limit uses the same 1 to 10000 ms range and truncation as SPI0.
            if (CodeVariableAssignStmtService.GetMS(stmt, out value) && (value >= 1 && value <= 10000))
            {
                ParseInfo.Options.SPIFlash.SPI1.BlockEraseMaxTime = (int)value;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void SP1_SectorErase(CodeVariableAssignStatement stmt)
        {
            float value;
            // The SPI1 sector erase limit uses the same 1 to 1000 ms range as SPI0.
            if (CodeVariableAssignStmtService.GetMS(stmt, out value) && (value >= 1 && value <= 1000))
            {
                ParseInfo.Options.SPIFlash.SPI1.SectorEraseMaxTime = (int)value;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void XIP(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // "Enable" is an alias that stores the same Speed_Optimize mode as the explicit
                // "Speed_Optimize". The XIP setting lives only under SPI0.
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.Options.SPIFlash.SPI0.XIP = XIPModeOption.Speed_Optimize;
                    return;
                }
                else if (IsMatch(value, "Disable"))
                {
                    ParseInfo.Options.SPIFlash.SPI0.XIP = XIPModeOption.Disable;
                    return;
                }
                else if (IsMatch(value, "Speed_Optimize"))
                {
                    ParseInfo.Options.SPIFlash.SPI0.XIP = XIPModeOption.Speed_Optimize;
                    return;
                }
                else if (IsMatch(value, "Size_Optimize"))
                {
                    ParseInfo.Options.SPIFlash.SPI0.XIP = XIPModeOption.Size_Optimize;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void PB4PB5_POWER(CodeVariableAssignStatement stmt)
        {
            string value;
            if (GetValue(stmt, out value))
            {
                // "SPI0_VDD" is tested before "VDD". An unrecognised value is reported, and an
                // unreadable one is silently skipped.
                if (IsMatch(value, "SPI0_VDD"))
                {
                    ParseInfo.Options.SPIFlash.SPI0.PB4PB5_Power = PowerMode.SPI0_VDD;
                    return;
                }
                else if (IsMatch(value, "VDD"))
                {
                    ParseInfo.Options.SPIFlash.SPI0.PB4PB5_Power = PowerMode.VDD;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
        #endregion
    }
}
