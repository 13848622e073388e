/*
 * Extends the section visitor with helpers for assignment-style statements. Visit asks Service for
 * the statement that matches a token and runs a callback on it. The two GetValue overloads convert
 * a statement's value and report an invalid-value error when the conversion fails. Service must be
 * assigned before Visit is called, because Visit uses it directly.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Parser.Service;
using System;
using CodeStateStatemen = Quaneno.CodeDom.QCode.CodeStateStatement;
using CodeVariableStatement = Quaneno.CodeDom.QCode.CodeVariableAssignStatement;


namespace Quaneno.QCode.Parser.Visitors
{
    abstract class CodeVariableSectionVisitor : SectionVisitor
    {
        public CodeVariableSectionVisitor(QCodeCodeVisitor visitor) : base(visitor)
        {
        }

        internal CodeVariableAssignStmtService Service { get; set; }

        /// <summary>
        /// When no statement matches the token, nothing happens. An exception thrown by the
        /// callback is reported at that statement with its message, so the caller carries on with
        /// the next token.
        /// </summary>
        internal void Visit(Action<CodeVariableStatement> callback, string token)
        {
            CodeVariableStatement stmt;
            if (Service.GetStatement(token, out stmt))
            {
                try
                {
                    callback(stmt);
                }
                catch (Exception e)
                {
                    Visitor.ERROR(e.Message, stmt);
                }
            }
        }

        internal bool GetValue(CodeVariableStatement stmt, out string value)
        {
            if (!CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                ERROR_INVALID_VALUE(stmt);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false after reporting error 103, quoting the statement name, when the value
        /// cannot be read as an integer.
        /// </summary>
        internal bool GetValue(CodeVariableStatement stmt, out int value)
        {
            if (!CodeVariableAssignStmtService.GetValue(stmt, out value))
            {
                ERROR_INVALID_VALUE(stmt);
                return false;
            }
            return true;
        }
    }
}
