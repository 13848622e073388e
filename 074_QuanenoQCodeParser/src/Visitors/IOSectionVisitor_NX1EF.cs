/*
 * Handles the IO section for one chip family and adds three tokens that control whether Port3 pins
 * 0–1 and Port2 pins 0–3 are enabled. The enable state is held in five flags on
 * ParseInfo.IoPinManager. The constructor registers the tokens and clears all five flags.
 * VisitMethod sorts the section's statements and runs the release and GPIO handlers before the
 * matrix, touch key, voltage, argument and resistor handling. The release handlers turn a whole
 * group on or off with Enable or Disable, while SetAsGPIO enables single pins and then checks that
 * the Port2 selection is a valid set for the chip's I2C support.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Service;
using Quaneno.QCode.Core.Service.Chip;
using Quaneno.QCode.Parser.Service;
using Quaneno.QCode.Core.Token;

namespace Quaneno.QCode.Parser.Visitors
{
    class IOSectionVisitor_NX1EF : NX1IOSectionVisitor
    {
        /// <summary>
        /// Every releasable pin starts disabled; only the handlers below set the flags to true.
        /// </summary>
        public IOSectionVisitor_NX1EF(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            this.Service.TokenTable.AddRange(new List<string>()
            {
                Tokens_IO.Release_PD0_PD1, Tokens_IO.Release_PC0_PC3, Tokens_IO.Set_As_GPIO
            });

            this.ParseInfo.IoPinManager.EnablePC0 = false;
            this.ParseInfo.IoPinManager.EnablePC1 = false;
            this.ParseInfo.IoPinManager.EnablePC2 = false;
            this.ParseInfo.IoPinManager.EnablePC3 = false;
            this.ParseInfo.IoPinManager.EnablePD0PD1 = false;
        }

        /// <summary>
        /// This statement and Set_As_GPIO exclude each other. When the service contains
        /// Set_As_GPIO, this statement is reported as invalid and changes nothing.
        /// </summary>
        private void ReleasePD0PD1(CodeVariableAssignStatement stmt)
        {
            if (this.Service.Contains(Tokens_IO.Set_As_GPIO))
            {
                this.Error(ErrorId.InvalidStatement, stmt);
                return;
            }
            string value;
            // The value is accepted only when the chip has both Port3 pins 0 and 1 and the text
            // matches Enable or Disable. Any other case, including a chip that lacks either pin,
            // reports an invalid value.
            if (this.GetValue(stmt, out value))
            {
                if (ContainsPin(MicronPort.Port3, 0) && ContainsPin(MicronPort.Port3, 1))
                {
                    if (IsMatch(value, "Enable"))
                    {
                        ParseInfo.IoPinManager.EnablePD0PD1 = true;
                        return;
                    }
                    if (IsMatch(value, "Disable"))
                    {
                        ParseInfo.IoPinManager.EnablePD0PD1 = false;
                        return;
                    }
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Follows the same rules as ReleasePD0PD1, but for Port2 pins 0 to 3, which must all exist
        /// on the chip and are enabled or disabled together.
        /// </summary>
        private void ReleasePortC(CodeVariableAssignStatement stmt)
        {
            if (this.Service.Contains(Tokens_IO.Set_As_GPIO))
            {
                this.Error(ErrorId.InvalidStatement, stmt);
                return;
            }
            string value;
            if (this.GetValue(stmt, out value))
            {
                if (ContainsPin(MicronPort.Port2, 0) && ContainsPin(MicronPort.Port2, 1)
                    && ContainsPin(MicronPort.Port2, 2) && ContainsPin(MicronPort.Port2, 3))
                {
                    if (IsMatch(value, "Enable"))
                    {
                        ParseInfo.IoPinManager.EnablePC0 = true;
                        ParseInfo.IoPinManager.EnablePC1 = true;
                        ParseInfo.IoPinManager.EnablePC2 = true;
                        ParseInfo.IoPinManager.EnablePC3 = true;
                        return;
                    }
                    if (IsMatch(value, "Disable"))
                    {
                        ParseInfo.IoPinManager.EnablePC0 = false;
                        ParseInfo.IoPinManager.EnablePC1 = false;
                        ParseInfo.IoPinManager.EnablePC2 = false;
                        ParseInfo.IoPinManager.EnablePC3 = false;
                        return;
                    }
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Enables each releasable pin named in the value, then checks the combined Port2
        /// selection. All problems except unparsable pins are collected in err and reported once at
        /// the end.
        /// </summary>
        private void SetAsGPIO(CodeVariableAssignStatement stmt)
        {
            string value;
            if (this.GetValue(stmt, out value) == false)
            {
                ERROR_INVALID_VALUE(stmt.InitExpression, stmt.Name);
                return;
            }

            // Splitting on commas and brackets, with empty entries removed, turns a bracketed list
            // such as [a,b] into the items a and b, and also accepts a single unbracketed pin.
            string[] pins = value.Split(new char[] { ',', '[', ']' }, StringSplitOptions.RemoveEmptyEntries);
            bool err = false;
            foreach (var item in pins)
            {
                IoPin pin;
                // Unparsable items are reported at once and do not set err.
                if (IoPin.Create(item, out pin) == false)
                {
                    ERROR_INVALID_VALUE(stmt);
                    continue;
                }
                if (pin.Port == MicronPort.Port3)//可切换的引脚
                {
                    int feet = pin.Feet;
                    // Either Port3 pin sets the shared PD0PD1 flag, so naming one of them enables
                    // both.
                    if (feet == 0 || feet == 1)
                    {
                        if (ContainsPin(pin.Port, pin.Feet))//如引脚存在
                        {
                            ParseInfo.IoPinManager.EnablePD0PD1 = true;
                            continue;
                        }
                    }
                }
                else if (pin.Port == MicronPort.Port2)//可切换的引脚
                {
                    if (ContainsPin(pin.Port, pin.Feet))//如引脚存在
                    {
                        if (pin.Feet == 0)
                        {
                            ParseInfo.IoPinManager.EnablePC0 = true;
                            continue;
                        }
                        if (pin.Feet == 1)
                        {
                            ParseInfo.IoPinManager.EnablePC1 = true;
                            continue;
                        }
                        if (pin.Feet == 2)
                        {
                            ParseInfo.IoPinManager.EnablePC2 = true;
                            continue;
                        }
                        if (pin.Feet == 3)
                        {
                            ParseInfo.IoPinManager.EnablePC3 = true;
                            continue;
                        }
                    }
                }
                // Any parsed pin that is not an existing releasable pin reaches this line, for
                // example a Port3 pin other than 0 or 1, or a pin the chip does not have.
                err = true;
            }
            // Port2 pins 0 and 1 must be enabled together. Pin 2 must also be enabled unless the
            // chip supports NX1EF_I2CDA, and pin 3 unless it supports NX1EF_I2CCLK. Example: on a
            // chip that supports neither, listing only Port2 pins 0 and 1 sets err because pins 2
            // and 3 are missing.
            if (ParseInfo.IoPinManager.EnablePC0 || ParseInfo.IoPinManager.EnablePC1)
            {
                if (!ParseInfo.IoPinManager.EnablePC0)
                {
                    err = true;
                }
                if (!ParseInfo.IoPinManager.EnablePC1)
                {
                    err = true;
                }
                if (!ParseInfo.CurrentChip.Supports(QCodeFunction.NX1EF_I2CDA) && !ParseInfo.IoPinManager.EnablePC2)
                {
                    err = true;
                }
                if (!ParseInfo.CurrentChip.Supports(QCodeFunction.NX1EF_I2CCLK) && !ParseInfo.IoPinManager.EnablePC3)
                {
                    err = true;
                }
            }
            // Without NX1EF_I2CDA support, enabling pin 2 also requires pins 0, 1 and 3. The next
            // block applies the same rule to pin 3 when NX1EF_I2CCLK is not supported.
            if (ParseInfo.IoPinManager.EnablePC2 && !ParseInfo.CurrentChip.Supports(QCodeFunction.NX1EF_I2CDA))
            {
                if (!ParseInfo.IoPinManager.EnablePC0)
                {
                    err = true;
                }
                if (!ParseInfo.IoPinManager.EnablePC1)
                {
                    err = true;
                }
                if (!ParseInfo.IoPinManager.EnablePC3)
                {
                    err = true;
                }
            }
            if (ParseInfo.IoPinManager.EnablePC3 && !ParseInfo.CurrentChip.Supports(QCodeFunction.NX1EF_I2CCLK))
            {
                if (!ParseInfo.IoPinManager.EnablePC0)
                {
                    err = true;
                }
                if (!ParseInfo.IoPinManager.EnablePC1)
                {
                    err = true;
                }
                if (!ParseInfo.IoPinManager.EnablePC2)
                {
                    err = true;
                }
            }
            if (err)
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }

        /// <summary>
        /// Does a linear search of the current chip's mask ROM pin list, matching both port and pin
        /// number.
        /// </summary>
        private bool ContainsPin(MicronPort port, int feet)
        {
            return this.ParseInfo.CurrentChip.MicronMaskRom.Pins.FirstOrDefault(p => p.Port == port && p.Feet == feet) != null;
        }

        protected override void VisitMethod()
        {
            // First pass: TouchGroup is handled immediately, assignments the service does not
            // match are queued in ArgStatements, and any non-assignment is reported as an invalid
            // statement.
            foreach (var item in this.CurrentSection.Statements)
            {
                var stmt = item as CodeVariableAssignStatement;
                if (stmt != null)
                {
                    if (IsMatch(stmt, Tokens_IO.TouchGroup))
                    {
                        this.TouchGroup(stmt);
                        continue;
                    }
                    if (Service.IsMatch(stmt) == false)
                    {
                        this.ArgStatements.Add(stmt);
                    }
                }
                else
                {
                    this.Error(ErrorId.InvalidStatement, item);
                }
            }

            // The release and GPIO handlers run first, so the enable flags are final before
            // matrix, touch key and voltage handling.
            Visit(this.ReleasePD0PD1, Tokens_IO.Release_PD0_PD1);
            Visit(this.ReleasePortC, Tokens_IO.Release_PC0_PC3);
            Visit(this.SetAsGPIO, Tokens_IO.Set_As_GPIO);

            Visit(this.Matrix, Tokens_IO.Matrix);
            Visit(this.TouchKey, Tokens_IO.TouchKey);
            Visit(this.InputVoltage, Tokens_IO.Input_Voltage);
            // Queued argument statements are processed after the token handlers. Defaults are
            // filled in next, and Input_Resistor is visited last.
            foreach (CodeVariableAssignStatement item in this.ArgStatements)
            {
                ArgumentStatement(item);
            }
            this.SetDefaultArguments();
            Visit(this.Resistor, Tokens_IO.Input_Resistor);
        }
    }
}
