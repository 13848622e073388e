/*
 * Reads the package test settings into ParseInfo.Options.TestMode: an Enable/Disable switch plus
 * the input and output pins. Each of the three statements is optional and handled on its own, so a
 * pin can be stored even when the mode statement is absent or invalid.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NY5
{
    internal class Visitor_Package_Test : OptionItemVisitor
    {
        public Visitor_Package_Test(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
            Service.TokenTable.AddRange(new[]
                                            {
                                                Tokens_PackageTest.Mode,
                                                Tokens_PackageTest.Input,
                                                Tokens_PackageTest.Output
                                            });
        }

        public override void Visit()
        {
            Mode();
            InputPin();
            OutputPin();
        }

        private void Mode()
        {
            CodeVariableAssignStatement stmt;
            string value;
            if (GetValue(Tokens_PackageTest.Mode, out stmt, out value))
            {
                if (IsMatch(value, "Enable"))
                {
                    ParseInfo.Options.TestMode.Enable = true;
                    return;
                }
                if (IsMatch(value, "Disable"))
                {
                    ParseInfo.Options.TestMode.Enable = false;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void InputPin()
        {
            CodeVariableAssignStatement stmt;
            if(Service.GetStatement(Tokens_PackageTest.Input, out stmt))
            {
                IoPin pin;
                // The pin must both parse from the statement and be known to the pin manager;
                // either failure gives the invalid-value error. The pin is only recorded in
                // TestMode and is not reserved here through SetPin.
                if(CodeVariableAssignStmtService.GetPin(stmt, out pin) && ParseInfo.IoPinManager.ContainsPin(pin))
                {
                    ParseInfo.Options.TestMode.Input = pin;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }

        private void OutputPin()
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(Tokens_PackageTest.Output, out stmt))
            {
                IoPin pin;
                // Same rule as the input pin: the pin must parse and must be known to the pin
                // manager.
                if(CodeVariableAssignStmtService.GetPin(stmt, out pin) && ParseInfo.IoPinManager.ContainsPin(pin))
                {
                    ParseInfo.Options.TestMode.Output = pin;
                    return;
                }
                ERROR_INVALID_VALUE(stmt);
            }
        }
    }
}
