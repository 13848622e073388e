/*
 * Handles SPI enablement and the PB_VDD setting. Enabling SPI reserves pins 0 to 3 of Port1: the
 * first becomes the SPI output and the other three become SPI inputs. Each of the four pins gets
 * SPI index 1 in its pin settings. PB_VDD is looked up by enum description.
 */
using System.Collections.Generic;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.Util;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY6
{
    class Visitor_SPI : OptionItemVisitor
    {
        public Visitor_SPI(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new string[] {
                Tokens_SPI.SPI,
                Tokens_SPI.PB_VDD 
            });
        }

        public override void Visit()
        {
            SPI();
            PB_VDD();
        }

        private void SPI()
        {
            CodeVariableAssignStatement stmt;
            string strValue;
            if (!GetValue(Tokens_SPI.SPI, out stmt, out strValue))
                return;
            else if (IsMatch(strValue, "Disable"))
                return;
            else if (IsMatch(strValue, "Enable"))
            {
                // All four pins are checked before any is assigned. A conflict on pin 2, for
                // example, reports that pin and also leaves pins 0 and 1 unclaimed.
                IoPin pin0 = new IoPin(MicronPort.Port1, 0);
                Dictionary<string, object> setting0;
                if (ParseInfo.IoPinManager.GetPin(pin0, out setting0) != IOPinUsedType.None)
                {
                    Owner.ERROR_PIN_HAS_USED(stmt, pin0);
                    return;
                }
                IoPin pin1 = new IoPin(MicronPort.Port1, 1);
                Dictionary<string, object> setting1;
                if (ParseInfo.IoPinManager.GetPin(pin1, out setting1) != IOPinUsedType.None)
                {
                    Owner.ERROR_PIN_HAS_USED(stmt, pin1);
                    return;
                }

                IoPin pin2 = new IoPin(MicronPort.Port1, 2);
                Dictionary<string, object> setting2;
                if (ParseInfo.IoPinManager.GetPin(pin2, out setting2) != IOPinUsedType.None)
                {
                    Owner.ERROR_PIN_HAS_USED(stmt, pin2);
                    return;
                }

                IoPin pin3 = new IoPin(MicronPort.Port1, 3);
                Dictionary<string, object> setting3;
                if (ParseInfo.IoPinManager.GetPin(pin3, out setting3) != IOPinUsedType.None)
                {
                    Owner.ERROR_PIN_HAS_USED(stmt, pin3);
                    return;
                }

                // The settings dictionaries returned by GetPin above are written after SetPin to
                // record SPI index 1 for each pin.
                ParseInfo.IoPinManager.SetPin(pin0, IOPinUsedType.SpiOutput, false);
                setting0[IoDirectTokens.SPI_INDEX] = 1;

                ParseInfo.IoPinManager.SetPin(pin1, IOPinUsedType.SpiInput, false);
                setting1[IoDirectTokens.SPI_INDEX] = 1;

                ParseInfo.IoPinManager.SetPin(pin2, IOPinUsedType.SpiInput, false);
                setting2[IoDirectTokens.SPI_INDEX] = 1;

                ParseInfo.IoPinManager.SetPin(pin3, IOPinUsedType.SpiInput, false);
                setting3[IoDirectTokens.SPI_INDEX] = 1;
            }
            else
                ERROR_INVALID_VALUE(stmt);
        }
        private void PB_VDD()
        {
            CodeVariableAssignStatement stmt;
            string strValue;
            if (!GetValue(Tokens_SPI.PB_VDD, out stmt, out strValue))
                return;
            try
            {
                // The text must match the Description of a PB_VDD member. Any exception from the
                // lookup, such as one for an unknown description, is reported as an invalid value.
                ParseInfo.Options.PBVDD =
                (PB_VDD)EnumEx.GetValueFromDescription(strValue, typeof(PB_VDD));
            }
            catch
            {
                ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
