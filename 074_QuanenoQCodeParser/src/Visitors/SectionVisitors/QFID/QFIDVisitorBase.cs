/*
 * Base for the QFID section visitors. It gives each visitor a fresh assignment-statement service
 * and two helpers that turn failed parsing or failed pin allocation into reported errors.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;
using Quaneno.QCode.Parser.Service;
using System;

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.QFID
{
    abstract class QFIDVisitorBase : CodeVariableSectionVisitor
    {
        public QFIDVisitorBase(QCodeCodeVisitor visitor)
            : base(visitor)
        {
            Service = new CodeVariableAssignStmtService();
        }

        public bool GetEnum<T>(CodeVariableAssignStatement stmt, out T obj)
            where T : struct, Enum
        {
            // The error is reported here, so callers only need to stop when this returns false.
            if (CodeVariableAssignStmtService.GetEnum(stmt, out obj) == false)
            {
                ERROR_INVALID_VALUE(stmt);
                return false;
            }
            return true;
        }

        public bool SetPin(CodeVariableAssignStatement stmt, IOPinUsedType used, out IoPin pin)
        {
            if (CodeVariableAssignStmtService.GetPin(stmt, out pin) == false)
            {
                ERROR_INVALID_VALUE(stmt);
                return false;
            }
            // Usage 0 means validate only: the pin has been parsed and is returned without
            // touching the pin manager.
            if (used == 0)
                return true;

            // A nonzero usage from the manager means the pin is already taken. Otherwise SetPin
            // claims the pin, and this fails if the pin can't serve that usage.
            if (ParseInfo.IoPinManager.GetPin(pin, out _) != 0)
            {
                ERROR_PIN_HAS_USED(stmt.InitExpression, pin);
                return false;
            }
            if (ParseInfo.IoPinManager.SetPin(pin, used, false) == false)
            {
                ERROR_PIN_NOT_SUPPORT(stmt, pin, stmt.Name);
                return false;
            }
            return true;
        }
    }
}
