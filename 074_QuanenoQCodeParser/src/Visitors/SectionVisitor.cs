/*
 * Base for visitors that each handle one section of a parsed program. Subclasses implement
 * Visit(CodeSection) and return a ParseVisitResult. This class gives them shared access to the
 * owning visitor's compilation unit, parse information, pin manager and symbol table. Its error
 * helpers forward numbered error codes, with the start and end locations of the code involved, to
 * the owning visitor. Statement lookup and IsMatch use case-insensitive regular expressions, and
 * GetFullFilePath resolves file names against a working directory.
 */
using Quaneno.Core;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Data;
using System;
using System.IO;
using System.Text.RegularExpressions;
using CodeVariableStatement = Quaneno.CodeDom.QCode.CodeVariableAssignStatement;
using CodeStateStatement = Quaneno.CodeDom.QCode.CodeStateStatement;
using CodeIOStateStatement = Quaneno.CodeDom.QCode.CodeIOStateStatement;
using CodeExpresstionStatement = Quaneno.CodeDom.QCode.CodeExpressionStatement;
using CodeTableStatement = Quaneno.CodeDom.QCode.CodeTableStatement;
using CodeSnippetExpression = Quaneno.CodeDom.QCode.CodeSnippetExpression;

namespace Quaneno.QCode.Parser.Visitors
{
    abstract class SectionVisitor
    {
        /// <summary>
        /// Created once per visitor instance; every subclass shown returns its Errors list in the
        /// ParseVisitResult.
        /// </summary>
        protected ErrorHandler Errhdr { get; } = new ErrorHandler();

        protected SectionVisitor(QCodeCodeVisitor visitor)
        {
            Visitor = visitor;
        }

        protected QCodeCodeCompilationUnit Cu
        {
            get { return Visitor.Cu; }
        }

        protected CodeSection CurrentSection { get; set; }

        public QCodeCodeVisitor Visitor { get; set; }

        public ParseInformation ParseInfo
        {
            // Null when no Visitor is set, and PinManager is then null as well.
            get { return Visitor?.ParseInfo; }
        }

        public IoPinManager PinManager
        {
            get { return ParseInfo?.IoPinManager; }
        }

        /// <summary>
        /// A null expression gives an empty string; otherwise the snippet text is returned without
        /// surrounding whitespace.
        /// </summary>
        public static string GetExpressionValue(CodeSnippetExpression expr)
        {
            if (expr != null)
            {
                return expr.Value.Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the first assignment statement whose name contains a match for regxName,
        /// ignoring case. The pattern is not anchored, so "A" also matches "DATA". Other statement
        /// kinds are skipped, and false with a null statement means nothing matched.
        /// </summary>
        protected static bool FindStatement(CodeSection section, string regxName, out CodeVariableStatement outStatement)
        {
            foreach (CodeStatement statement in section.Statements)
            {
                CodeVariableStatement variableStatement = statement as CodeVariableStatement;
                if (variableStatement != null)
                {
                    if (Regex.IsMatch(variableStatement.Name, regxName, RegexOptions.IgnoreCase))
                    {
                        outStatement = variableStatement;
                        return true;
                    }
                }
            }
            outStatement = null;
            return false;
        }

        /// <summary>
        /// Same search over expression statements, matched against the text that ToString gives for
        /// each expression.
        /// </summary>
        protected static bool FindStatement(CodeSection section, string regxName, out CodeExpresstionStatement outStatement)
        {
            outStatement = null;
            foreach (CodeStatement statement in section.Statements)
            {
                if (statement is CodeExpresstionStatement)
                {
                    if (Regex.IsMatch(((CodeExpresstionStatement) statement).Expression.ToString(), regxName, RegexOptions.IgnoreCase))
                    {
                        outStatement = statement as CodeExpresstionStatement;
                        return true;
                    }
                }
            }
            return false;
        }

        public void Error(int code, CodeObject obj, params object[] quotes)
        {
            // Both locations are taken from the object, so the error covers the object's whole
            // span.
            Visitor.Error(code, obj.StartLocation, obj.EndLocation, quotes);
        }

        protected void Error(int code, CodeLocation startLocation, CodeLocation endLocation, params object[] quotes)
        {
            Visitor.Error(code, startLocation, endLocation, quotes);
        }

        public void ERROR_INVALID_VALUE(CodeObject obj, params object[] quotes)
        {
            Error(103, obj, quotes);
        }

        /// <summary>
        /// Quotes the statement's own name in the error 103 message.
        /// </summary>
        public void ERROR_INVALID_VALUE(CodeVariableStatement stmt)
        {
            ERROR_INVALID_VALUE(stmt, stmt.Name);
        }

        public void ERROR_INVALID_EXPRESSION(CodeObject obj)
        {
            Error(2, obj);
        }

        public void ERROR_PIN_HAS_USED(CodeObject obj, IoPin pin)
        {
            Error(507, obj, pin.ToString("F"));
        }

        public void ERROR_PIN_NOT_SUPPORT(CodeObject obj, IoPin pin, string function)
        {
            Error(508, obj, pin.ToString("F"), function);
        }

        public void ERROR_PIN_NOT_EXIST(CodeObject obj, IoPin pin)
        {
            Error(505, obj, pin.ToString("F"));
        }

        /// <summary>
        /// Returns false and leaves the table untouched when the symbol already exists; otherwise
        /// it registers the symbol with the given type and returns true.
        /// </summary>
        protected bool CheckSymbolAndAddToTable(string symbol, SymbolType type)
        {
            if (Visitor.SymbolTable.ContainsKey(symbol))
            {
                return false;
            }
            Visitor.SymbolTable[symbol] = new Symbol(symbol, type);
            return true;
        }

        /// <summary>
        /// The value is trimmed first. A rooted path is normalised with Path.GetFullPath. A
        /// relative path is combined with the working directory by QCodeUtil. A relative path with
        /// no working directory returns false and an empty fullPath. This only builds a path; it
        /// does not check that the file exists.
        /// </summary>
        public static bool GetFullFilePath(string value, string workingDirectory, out string fullPath)
        {
            value = value.Trim();
            fullPath = string.Empty;

            if (Path.IsPathRooted(value))
            {
                fullPath = Path.GetFullPath(value);
                return true;
            }
            if (!string.IsNullOrEmpty(workingDirectory))
            {
                fullPath = QCodeUtil.GetFullFilePath(workingDirectory, value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The value is wrapped in ^ and $, so the whole input must match, ignoring case. "M"
        /// matches "m" but not "MX". Regex metacharacters in value keep their meaning.
        /// </summary>
        public bool IsMatch(string input, string value)
        {
            return Regex.IsMatch(input, "^" + value + "$", RegexOptions.IgnoreCase);
        }

        public bool IsMatch(CodeVariableStatement stmt, string token)
        {
            return IsMatch(stmt.Name, token);
        }

        public abstract ParseVisitResult Visit(CodeSection section);

        /// <summary>
        /// Reports error 16 over the statement's span.
        /// </summary>
        protected void Outdated(CodeVariableStatement stmt)
        {
            Error(16, stmt);
        }
    }
}
