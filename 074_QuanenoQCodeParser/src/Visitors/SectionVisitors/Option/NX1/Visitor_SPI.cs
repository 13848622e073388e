/*
 * Reads the SPI flash options of an option section, checks them against the current chip, and
 * writes them to ParseInfo.Options.SPIFlash (the SPI0 and SPI1 settings), to
 * ParseInfo.Options.SPI0_VDD_Voltage and to the IO pin manager. Several settings can be written
 * under more than one name, and each of those names writes the same field. The more general name
 * is reported as invalid when a more specific one is also present, so the specific name decides
 * the value. Visit settles the SPI0 access modes before Release_PB4PB5, because that handler reads
 * them to decide whether PB4/PB5 may be released.
 */
using System;
using System.Text.RegularExpressions;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    internal class Visitor_SPI : OptionItemVisitor
    {
        public Visitor_SPI(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            // All option names, including every alternative spelling, are registered so that any
            // of them can be found by GetValue, GetStatement and Contains.
            Service.TokenTable.AddRange(new[]
                {
                    Tokens_SPI.SPI_Code_Access,
                    Tokens_SPI.SPI0_Code_Access,

                    Tokens_SPI.SPI_Access,
                    Tokens_SPI.SPI_Data_Access,
                    Tokens_SPI.SPI0_Data_Access,

                    Tokens_SPI.Release_PB4_PB5,
                    Tokens_SPI.Keep_SPI0_VDD,

                    Tokens_SPI.XIP,

                    Tokens_SPI.SPI1_Datat_Access,

                    Tokens_SPI.AntiCopy_Success,
                    Tokens_SPI.AntiCopy_Fail,

                    Tokens_SPI.VDD_SPI0_Voltage,
                    Tokens_SPI.SPI0_VDD_Voltage,

                    Tokens_SPI.SPI0_BE_MaxTime,
                    Tokens_SPI.SPI0_SE_MaxTime,
                    Tokens_SPI.SPI1_BE_MaxTime,
                    Tokens_SPI.SPI1_SE_MaxTime
                });
        }

        public override void Visit()
        {
            // The order matters: the code and data access modes must already be stored when
            // Release_PB4PB5 checks for Quad_144.
            SPI_Code_Access();
            SPI0_Code_Access();

            SPI_Access();
            SPI_Data_Access();
            SPI0_Data_Access();

            Release_PB4PB5();
            Keep_SPI0_VDD();
            SP1_Data_Access();

            VDD_SPI0_Voltage();
            SPI0_VDD_Voltage();
            XIP();

            SP0_BlockErase();
            SP0_SectorErase();
            SP1_BlockErase();
            SP1_SectorErase();
        }

        #region SPI Mode Option

        /// <summary>
        /// These helpers match mode words. Plain "Dual" satisfies both Dual_112 and Dual_122, so it
        /// becomes Dual_122 for code access and Dual_112 for data access. Quad accepts "Quad" or
        /// "Quad_144".
        /// </summary>
        private bool Single(string value)
        {
            return (IsMatch(value, "Single"));
        }

        private bool Dual_112(string value)
        {
            return (IsMatch(value, "Dual") || IsMatch(value, "Dual_112"));
        }

        private bool Dual_122(string value)
        {
            return (IsMatch(value, "Dual") || IsMatch(value, "Dual_122"));
        }

        private bool Quad(string value)
        {
            return (IsMatch(value, "Quad") || IsMatch(value, "Quad_144"));
        }

        #endregion

        private void SPI_Code_Access()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_SPI.SPI_Code_Access, out stmt, out value)) return;

            // When SPI0_Code_Access is also present, this statement is reported and skipped, and
            // the mode is left for SPI0_Code_Access, which runs next.
            if (Service.Contains(Tokens_SPI.SPI0_Code_Access))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }

            if (Single(value))
            {
                this.ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Single;
            }
            else if (Dual_122(value))
            {
                this.ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Dual_122;
            }
            else if (Quad(value))
            {
                // Quad mode needs chip QuadMode. Without it the mode falls back to Dual_122 and
                // the error is still reported, so the stored mode stays one the chip can use.
                if (this.ParseInfo.CurrentChip.QuadMode)
                {
                    this.ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Quad_144;
                }
                else
                {
                    this.ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Dual_122;
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void SPI0_Code_Access()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_SPI.SPI0_Code_Access, out stmt, out value)) return;

            if (Single(value))
            {
                this.ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Single;
            }
            else if (Dual_122(value))
            {
                this.ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Dual_122;
            }
            else if (Quad(value))
            {
                if (this.ParseInfo.CurrentChip.QuadMode)
                {
                    this.ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Quad_144;
                }
                else
                {
                    this.ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode = SPIModeOption.Dual_122;
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void SPI_Access()
        {
            CodeVariableAssignStatement stmt;
            string value;

            if (!GetValue(Tokens_SPI.SPI_Access, out stmt, out value)) return;

            // Of the three data access names, SPI_Access gives way to either of the others, and
            // SPI_Data_Access gives way only to SPI0_Data_Access. With all three present, the
            // first two are each reported and SPI0_Data_Access sets the mode.
            if (Service.Contains(Tokens_SPI.SPI_Data_Access)
                    || Service.Contains(Tokens_SPI.SPI0_Data_Access))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }

            if (Single(value))
            {
                this.ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Single;
            }
            else if (Dual_112(value))
            {
                this.ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Dual_112;
            }
            else if (Quad(value))
            {
                // For data access the Quad fallback is Dual_112 rather than the Dual_122 used for
                // code access.
                if (this.ParseInfo.CurrentChip.QuadMode)
                {
                    this.ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Quad_144;
                }
                else
                {
                    this.ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Dual_112;
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void SPI_Data_Access()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_SPI.SPI_Data_Access, out stmt, out value)) return;

            if (Service.Contains(Tokens_SPI.SPI0_Data_Access))
            {
                ERROR_INVALID_VALUE(stmt);
                return;
            }


            if (Single(value))
            {
                this.ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Single;
            }
            else if (Dual_112(value))
            {
                this.ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Dual_112;
            }
            else if (Quad(value))
            {
                if (this.ParseInfo.CurrentChip.QuadMode)
                {
                    this.ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Quad_144;
                }
                else
                {
                    this.ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Dual_112;
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void SPI0_Data_Access()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (!GetValue(Tokens_SPI.SPI0_Data_Access, out stmt, out value)) return;

            if (Single(value))
            {
                this.ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Single;
            }
            else if (Dual_112(value))
            {
                this.ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Dual_112;
            }
            else if (Quad(value))
            {
                if (this.ParseInfo.CurrentChip.QuadMode)
                {
                    this.ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Quad_144;
                }
                else
                {
                    this.ParseInfo.Options.SPIFlash.SPI0.DataAccessMode = SPIModeOption.Dual_112;
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// SPI1 accepts Single, Dual_112 (or plain "Dual") and Disable, but not Quad. Single and
        /// Dual also claim the SPI1 pins, while Disable leaves them free. A name that GetValue
        /// cannot read returns without a report.
        /// </summary>
        private void SP1_Data_Access()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_SPI.SPI1_Datat_Access, out stmt, out value))
            {
                if (Single(value))
                {
                    this.ParseInfo.Options.SPIFlash.SPI1.DataAccessMode = SPIModeOption.Single;
                    SetPin_SPI1();
                }
                else if (Dual_112(value))
                {
                    this.ParseInfo.Options.SPIFlash.SPI1.DataAccessMode = SPIModeOption.Dual_112;
                    SetPin_SPI1();
                }
                else if (IsMatch(value, "Disable"))
                {
                    this.ParseInfo.Options.SPIFlash.SPI1.DataAccessMode = SPIModeOption.Disable;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        /// <summary>
        /// Claims pins 8 to 11 of port P1 for SPI use, so other options cannot take them as
        /// ordinary IO.
        /// </summary>
        private void SetPin_SPI1()
        {
            PinManager.SetPin(new IoPin(MicronPort.P1, 8), IOPinUsedType.SPI, false);
            PinManager.SetPin(new IoPin(MicronPort.P1, 9), IOPinUsedType.SPI, false);
            PinManager.SetPin(new IoPin(MicronPort.P1, 10), IOPinUsedType.SPI, false);
            PinManager.SetPin(new IoPin(MicronPort.P1, 11), IOPinUsedType.SPI, false);
        }

        private void Release_PB4PB5()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_SPI.Release_PB4_PB5, out stmt, out value))
            {
                // Enabling is refused on MCP chips and whenever either SPI0 access mode is
                // Quad_144. In both cases the statement is reported and EnablePB4PB5 keeps its
                // current value.
                if (IsMatch(value, "Enable"))
                {
                    if (ParseInfo.CurrentChip.MCP)
                    {
                        ERROR_INVALID_VALUE(stmt);
                        return;
                    }

                    if (ParseInfo.Options.SPIFlash.SPI0.CodeAccessMode == SPIModeOption.Quad_144
                        || ParseInfo.Options.SPIFlash.SPI0.DataAccessMode == SPIModeOption.Quad_144)
                    {
                        ERROR_INVALID_VALUE(stmt);
                        return;
                    }

                    ParseInfo.IoPinManager.EnablePB4PB5 = true;
                }
                else if (IsMatch(value, "Disable"))
                {
                    ParseInfo.IoPinManager.EnablePB4PB5 = false;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }
        
        private void Keep_SPI0_VDD()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_SPI.Keep_SPI0_VDD, out stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.Options.SPIFlash.SPI0.Keep_VDD = true;
                }
                else if (IsMatch(value, "Disable"))
                {
                    ParseInfo.Options.SPIFlash.SPI0.Keep_VDD = false;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        private void XIP()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_SPI.XIP, out stmt, out value))
            {
                // "Enable" is an alias for Speed_Optimize.
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.Options.SPIFlash.SPI0.XIP = XIPModeOption.Speed_Optimize;
                }
                else if (IsMatch(value, "Disable"))
                {
                    ParseInfo.Options.SPIFlash.SPI0.XIP = XIPModeOption.Disable;
                }
                else if (IsMatch(value, "Speed_Optimize"))
                {
                    ParseInfo.Options.SPIFlash.SPI0.XIP = XIPModeOption.Speed_Optimize;
                }
                else if (IsMatch(value, "Size_Optimize"))
                {
                    ParseInfo.Options.SPIFlash.SPI0.XIP = XIPModeOption.Size_Optimize;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        /// <summary>
        /// The anti-copy pin must both parse as a pin and already be in IoPinManager.IoPins. Only
        /// the success pin also sets HasSuccessPin; the fail pin just stores the pin.
        /// </summary>
        private void AntiCopy_Success()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_SPI.AntiCopy_Success, out stmt)) return;
            IoPin pin;
            if (CodeVariableAssignStmtService.GetPin(stmt, out pin) && ParseInfo.IoPinManager.IoPins.Contains(pin))
            {
                ParseInfo.Options.SPIFlash.HasSuccessPin = true;
                ParseInfo.Options.SPIFlash.Success = pin;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void AntiCopy_Fail()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_SPI.AntiCopy_Fail, out stmt))
                return;
            IoPin pin;
            if (CodeVariableAssignStmtService.GetPin(stmt, out pin) && ParseInfo.IoPinManager.IoPins.Contains(pin))
            {
                ParseInfo.Options.SPIFlash.Fail = pin;
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void VDD_SPI0_Voltage()
        {
            CodeVariableAssignStatement stmt;
            if (!Service.GetStatement(Tokens_SPI.VDD_SPI0_Voltage, out stmt))
            {
                return;
            }

            // This name gives way to SPI0_VDD_Voltage like the other alias pairs, but the conflict
            // is reported through Owner.ERROR_INVALID_OPTION_PROPERTY. A value it cannot read is
            // reported here, whereas SPI0_VDD_Voltage returns silently in that case.
            if (Service.Contains(Tokens_SPI.SPI0_VDD_Voltage))
            {
                Owner.ERROR_INVALID_OPTION_PROPERTY(stmt);
                return;
            }

            string value;
            if (CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                // The pattern accepts the bare integer or the full decimal, optional spaces or
                // tabs, and a final V in any case. So "1V", "1.8V" and "1.8 v" all mean 1.8 V,
                // while "1.5V" matches no pattern and is reported. The 1.8 V setting also requires
                // chip support for VDD1_8.
                if (Regex.IsMatch(value, @"^(1(\.8)?)[ \t]*V$", RegexOptions.IgnoreCase))
                {
                    if (CurrentChip.Supports(HardwareFunction.VDD1_8))
                    {
                        ParseInfo.Options.SPI0_VDD_Voltage = VoltageMode.V_1_8;
                    }
                    else
                    {
                        ERROR_INVALID_VALUE(stmt);
                    }
                }
                else if (Regex.IsMatch(value, @"^(2(\.5)?)[ \t]*V$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.SPI0_VDD_Voltage = VoltageMode.V_2_5;
                }
                else if (Regex.IsMatch(value, @"^(3(\.3)?)[ \t]*V$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.SPI0_VDD_Voltage = VoltageMode.V_3_3;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            else
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void SPI0_VDD_Voltage()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_SPI.SPI0_VDD_Voltage, out stmt, out value))
            {
                if (Regex.IsMatch(value, @"^(1(\.8)?)[ \t]*V$", RegexOptions.IgnoreCase))
                {
                    if (CurrentChip.Supports(HardwareFunction.VDD1_8))
                    {
                        ParseInfo.Options.SPI0_VDD_Voltage = VoltageMode.V_1_8;
                    }
                    else
                    {
                        ERROR_INVALID_VALUE(stmt);
                    }
                }
                else if (Regex.IsMatch(value, @"^(2(\.5)?)[ \t]*V$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.SPI0_VDD_Voltage = VoltageMode.V_2_5;
                }
                else if (Regex.IsMatch(value, @"^(3(\.3)?)[ \t]*V$", RegexOptions.IgnoreCase))
                {
                    ParseInfo.Options.SPI0_VDD_Voltage = VoltageMode.V_3_3;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        private void SP0_BlockErase()
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Tokens_SPI.SPI0_BE_MaxTime, out stmt))
            {
                float value;
                // Block erase accepts 1 to 10000 ms, and sector erase further down accepts 1 to
                // 1000 ms. The int cast drops the fraction, so 2.7 ms is stored as 2, while 15000
                // ms or a value GetMS cannot read is reported.
                if (CodeVariableAssignStmtService.GetMS(stmt, out value)
                    && value >= 1f && value <= 10000f)
                {
                    ParseInfo.Options.SPIFlash.SPI0.BlockEraseMaxTime = (int)value;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        private void SP0_SectorErase()
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Tokens_SPI.SPI0_SE_MaxTime, out stmt))
            {
                float value;
                if (CodeVariableAssignStmtService.GetMS(stmt, out value)
                    && value >= 1f && value <= 1000f)
                {
                    ParseInfo.Options.SPIFlash.SPI0.SectorEraseMaxTime = (int)value;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        private void SP1_BlockErase()
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Tokens_SPI.SPI1_BE_MaxTime, out stmt))
            {
                float value;
                if (CodeVariableAssignStmtService.GetMS(stmt, out value)
                    && value >= 1f && value <= 10000f)
                {
                    ParseInfo.Options.SPIFlash.SPI1.BlockEraseMaxTime = (int)value;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }

        private void SP1_SectorErase()
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Tokens_SPI.SPI1_SE_MaxTime, out stmt))
            {
                float value;
                if (CodeVariableAssignStmtService.GetMS(stmt, out value)
                    && value >= 1f && value <= 1000f)
                {
                    ParseInfo.Options.SPIFlash.SPI1.SectorEraseMaxTime = (int)value;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }
    }
}
