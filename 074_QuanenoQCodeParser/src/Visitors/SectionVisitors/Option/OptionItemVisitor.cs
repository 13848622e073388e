/*
 * Provides the base classes for visitors that each handle a few statements of an option section.
 * Each subclass adds its tokens to the owner's shared CodeVariableAssignStmtService in its
 * constructor, and in Visit pairs each token with a handler. Statement lookup, value reading and
 * error reporting go through the helpers here, while parse results and pin state are reached
 * through the owner's ParseInformation. OptionPinItemVisitor adds pin reservation through the
 * IoPinManager, and VisitorBase_IR adds IR error reports and TX/RX value tests.
 */
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Parser.Service;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option
{
    abstract class OptionItemVisitor
    {
        public OptionItemVisitor(OptionAndIOPinSectionsVisitor visitor)
        {
            Owner = visitor;
        }
        /// <summary>
        /// The section visitor whose service, parse information and error reporting all subclasses
        /// share.
        /// </summary>
        protected OptionAndIOPinSectionsVisitor Owner { get; }
        public CodeVariableAssignStmtService Service
        {
            get { return Owner.Service; }
        }
        protected ParseInformation ParseInfo
        {
            // The null-conditional chain makes ParseInfo, CurrentChip and PinManager yield null
            // rather than throw when the owner or its parse information is missing.
            get { return Owner?.ParseInfo; }
        }
        protected ChipBody CurrentChip
        {
            get { return ParseInfo?.CurrentChip; }
        }
        protected IoPinManager PinManager
        {
            get { return ParseInfo?.IoPinManager; }
        }

        #region Method

        /// <summary>
        /// Runs the handler only when a statement for the token exists, so absent options are
        /// skipped silently. An exception from the handler becomes an error on that statement,
        /// which keeps one bad option from stopping later Visit calls.
        /// </summary>
        internal void Visit(Action<CodeVariableAssignStatement> method, string token)
        {
            CodeVariableAssignStatement stmt;

            if (Service.GetStatement(token, out stmt))
            {
                try
                {
                    method(stmt);
                }
                catch (Exception e)
                {
                    Owner.Visitor.ERROR(e.Message, stmt);
                }
            }
        }

        /// <summary>
        /// Looks up the statement and reads its text value. A missing statement returns false with
        /// no error, while a present statement whose value cannot be read reports an invalid value.
        /// </summary>
        public bool GetValue(string token, out CodeVariableAssignStatement stmt, out string value)
        {
            if (Service.GetStatement(token, out stmt))
            {
                if (CodeVariableAssignStmtService.GetValue(stmt, out value))
                {
                    return true;
                }
                else
                {
                    ERROR_INVALID_VALUE(stmt);
                }
            }
            value = null;
            return false;
        }

        public bool GetValue(CodeVariableAssignStatement stmt, out string value)
        {
            if (CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                return true;
            }

            ERROR_INVALID_VALUE(stmt);
            return false;
        }

        public bool GetValue(CodeVariableAssignStatement stmt, out int value)
        {
            if (CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                return true;
            }

            ERROR_INVALID_VALUE(stmt);
            return false;
        }


        /// <summary>
        /// Succeeds only when the text value is read and IoPin.Create parses it. The pin is set to
        /// null on failure because Create is never reached when the first read fails.
        /// </summary>
        public bool GetValue(CodeVariableAssignStatement stmt, out IoPin pin)
        {
            string val;
            if (CodeVariableAssignStmtService.GetValue(stmt, out val)
                && IoPin.Create(val, out pin))
            {
                return true;
            }

            pin = null;
            ERROR_INVALID_VALUE(stmt);

            return false;
        }
        #endregion
        #region Error

        public void ERROR_INVALID_VALUE(CodeVariableAssignStatement stmt)
        {
            Owner.Error(103, stmt.InitExpression, stmt.Name);
        }


        public void ERROR_INVALID_PROPERTY(CodeVariableAssignStatement stmt)
        {
            Owner.Error(102, stmt.InitExpression, stmt.Name);
        }

        #endregion

        #region 

        /// <summary>
        /// The value is joined into a regular expression anchored at both ends and compared
        /// ignoring case, so "enable" matches "Enable" but "enable1" does not. Characters in value
        /// that have a regex meaning keep that meaning.
        /// </summary>
        public bool IsMatch(string input, string value)
        {
            return Regex.IsMatch(input, "^" + value + "$", RegexOptions.IgnoreCase);
        }


        #endregion
        #region Visit  

        public abstract void Visit();

        #endregion
    }


    abstract class OptionPinItemVisitor : OptionItemVisitor
    {
        public OptionPinItemVisitor(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {
        }

        #region Method

        public void SetPin(CodeVariableAssignStatement stmt, IOPinUsedType used, string name)
        {
            IoPin pin;
            SetPin(stmt, used, name, out pin);
        }

        /// <summary>
        /// Parses the pin from the statement and then, unless used is None, reserves it. The
        /// occupancy check comes before SetPin, so a pin that is already taken reports a has-used
        /// error instead of being reassigned. A failed SetPin reports that the pin does not support
        /// the use named by name.
        /// </summary>
        public bool SetPin(CodeVariableAssignStatement stmt, IOPinUsedType used, string name, out IoPin pin)
        {
            if (!CodeVariableAssignStmtService.GetPin(stmt, out pin))
            {
                ERROR_INVALID_VALUE(stmt);
                return false;
            }

            // None means the pin is only parsed and nothing is reserved.
            if (used == IOPinUsedType.None)
            {
                return true;
            }

            Dictionary<string, object> dic;

            if (ParseInfo.IoPinManager.GetPin(pin, out dic) != IOPinUsedType.None)
            {
                Owner.ERROR_PIN_HAS_USED(stmt.InitExpression, pin);
                return false;
            }

            if (!ParseInfo.IoPinManager.SetPin(pin, used))
            {
                Owner.ERROR_PIN_NOT_SUPPORT(stmt, pin, name);
                return false;
            }

            return true;
        }

        public bool SetPin(string token, IOPinUsedType used)
        {
            IoPin pin;
            return SetPin(token, used, out pin);
        }

        /// <summary>
        /// A missing statement returns false with a null pin and no error. The token also serves as
        /// the name in error reports.
        /// </summary>
        public bool SetPin(string token, IOPinUsedType used, out IoPin pin)
        {
            CodeVariableAssignStatement stmt;
            if (Service.GetStatement(token, out stmt))
            {
                return SetPin(stmt, used, token, out pin);
            }

            pin = null;
            return false;
        }

        /// <summary>
        /// Reserves without reporting errors and returns false when the pin is already in use or
        /// the manager refuses it.
        /// </summary>
        public bool SetPin(IoPin pin, IOPinUsedType used)
        {
            Dictionary<string, object> dic;
            return ParseInfo.IoPinManager.GetPin(pin, out dic) == IOPinUsedType.None
                    && ParseInfo.IoPinManager.SetPin(pin, used);
        }

        #endregion
    }

    abstract class VisitorBase_IR : OptionPinItemVisitor
    {
        public VisitorBase_IR(OptionAndIOPinSectionsVisitor visitor)
            : base(visitor)
        {

        }

        #region Error

        public void ERROR_IR_MODE_IS_NOT_SET(Quaneno.CodeDom.CodeObject obj)
        {
            Owner.Error(600, obj);
        }


        public void ERROR_IR_RX_CAN_NOT_USE_WITH_IR_TRIGGER(Quaneno.CodeDom.CodeObject obj)
        {
            Owner.Error(602, obj);
        }


        public void ERROR_IR_RX_PIN_HAS_USED(Quaneno.CodeDom.CodeObject obj)
        {
            Owner.Error(603, obj);
        }


        public void ERROR_IR_RX_PIN_NOT_SET(Quaneno.CodeDom.CodeObject obj)
        {
            Owner.Error(604, obj);
        }

        public void ERROR_IR_TX_PIN_NOT_SET(Quaneno.CodeDom.CodeObject obj)
        {
            Owner.Error(605, obj);
        }

        public void ERROR_IR_TX_PIN_HAS_USED(Quaneno.CodeDom.CodeObject obj)
        {
            Owner.Error(606, obj);
        }

        #endregion
        #region Check

        public bool TX(string value)
        {
            return IsMatch(value, "TX");
        }

        public bool RX(string value)
        {
            return IsMatch(value, "RX");
        }

        /// <summary>
        /// Accepts "Tx+Rx" or "Tx/Rx", ignoring case, with spaces or tabs allowed around the
        /// separator, as in "tx / rx". RX_TX checks the reverse order.
        /// </summary>
        public bool TX_RX(string value)
        {
            return Regex.IsMatch(value, @"^Tx[ \t]*(\+|\/)[ \t]*Rx$", RegexOptions.IgnoreCase);
        }

        public bool RX_TX(string value)
        {
            return Regex.IsMatch(value, @"^Rx[ \t]*(\+|\/)[ \t]*Tx$", RegexOptions.IgnoreCase);
        }
        #endregion
    }
}
