using System.Collections.Generic;
using System.IO;
using QUT.Gppg;
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Parser.Lexer;

namespace Quaneno.QCode.Parser
{
    /// <summary>
    /// The hand-written part of the parser: it builds the code model the grammar's actions ask
    /// for, keeps the syntax errors and hands the finished unit to the section visitors.
    /// </summary>
    public partial class QCodeParser
    {
        /// <summary>
        /// The unit the grammar's actions add their sections to.
        /// </summary>
        private readonly QCodeCodeCompilationUnit cu = new QCodeCodeCompilationUnit();

        private readonly string fileName;

        /// <summary>
        /// Initialize a new instance of <see cref="QCodeParser"/> over a script's text.
        /// </summary>
        public QCodeParser(string text)
            : this(text, string.Empty)
        {
        }

        /// <summary>
        /// Initialize a new instance of <see cref="QCodeParser"/> over a script's text; fileName
        /// gives the folder that relative file names of the script start from.
        /// </summary>
        public QCodeParser(string text, string fileName)
            : base(new Scanner(text ?? string.Empty))
        {
            this.fileName = fileName ?? string.Empty;
            ((Scanner)Scanner).Parser = this;
        }

        /// <summary>
        /// Get the parsed unit.
        /// </summary>
        public CodeCompileUnit CompileUnit
        {
            get { return cu; }
        }

        /// <summary>
        /// Get the syntax errors and the errors of the section checks, by position.
        /// </summary>
        public ErrorHandler Errhdr { get; } = new ErrorHandler();

        /// <summary>
        /// Get the errors.
        /// </summary>
        public List<Error> Errors
        {
            get { return Errhdr.Errors; }
        }

        /// <summary>
        /// Parses the script, then checks its sections; gives what the sections say.
        /// </summary>
        public new ParseInformation Parse()
        {
            if (!HasTables)
            {
                Error(ParserErrorCodes.ERROR_SYNTAX, 1, 1);
                return new ParseInformation { FileName = fileName };
            }
            base.Parse();
            var directory = string.IsNullOrWhiteSpace(fileName) ? string.Empty : Path.GetDirectoryName(Path.GetFullPath(fileName));
            var visitor = new QCodeCodeVisitor(directory);
            visitor.ParseInfo.FileName = fileName;
            cu.Accept(visitor);
            Errhdr.Errors.AddRange(visitor.Errhdr.Errors);
            Errhdr.Sort();
            return visitor.ParseInfo;
        }

        #region errors

        internal void Error(ParserErrorCodes code, int line, int column, params object[] quotes)
        {
            var location = new CodeLocation(line, column);
            Errhdr.AddError(code, location, location, quotes);
        }

        internal void Error(ParserErrorCodes code, LexLocation span, params object[] quotes)
        {
            Errhdr.AddError(code, StartOf(span), EndOf(span), quotes);
        }

        #endregion

        #region code model

        private static CodeLocation StartOf(LexLocation span)
        {
            return span == null ? null : new CodeLocation(span.StartLine, span.StartColumn);
        }

        private static CodeLocation EndOf(LexLocation span)
        {
            return span == null ? null : new CodeLocation(span.EndLine, span.EndColumn);
        }

        private static T Locate<T>(T obj, LexLocation span) where T : CodeObject
        {
            if (obj != null && span != null)
            {
                obj.StartLocation = StartOf(span);
                obj.EndLocation = EndOf(span);
            }
            return obj;
        }

        private static CodeSection CreateSection(string name, CodeStatementCollection statements, LexLocation span)
        {
            return Locate(new CodeSection(name, statements), span);
        }

        private static CodeSection CreateSection(string name, LexLocation span)
        {
            return Locate(new CodeSection(name), span);
        }

        private static CodeStatement CreateStatement(CodeStatement statement, LexLocation span)
        {
            return Locate(statement, span);
        }

        private static CodeExpression CreateExpression(CodeExpression expression, LexLocation span)
        {
            return Locate(expression, span);
        }

        private static CodeStatement CreateExpressionStatement(CodeExpression expression, LexLocation span)
        {
            return Locate(new CodeExpressionStatement(expression), span);
        }

        private static CodeExpression CreateSnippetExpression(string value, LexLocation span)
        {
            return Locate(new CodeSnippetExpression(value ?? string.Empty), span);
        }

        private static CodeStatement CreateVariableAssignStatement(string name, CodeExpression value, LexLocation span)
        {
            return Locate(new CodeVariableAssignStatement(name, value), span);
        }

        private static CodeStatement CreateCommentStatement(string text, LexLocation span)
        {
            return Locate(new CodeCommentStatement(text), span);
        }

        private static CodeExpression CreatePrimitiveExpression(object value, string literal, LexLocation span)
        {
            return Locate(new CodePrimitiveExpression(value, literal), span);
        }

        private static CodeExpression CreateBinaryOperatorExpression(CodeExpression left, CodeBinaryOperatorType op, CodeExpression right, LexLocation span)
        {
            return Locate(new CodeBinaryOperatorExpression(left, op, right), span);
        }

        private static CodeExpression CreateUnaryOperatorExpression(CodeExpression operand, UnaryOperatorType op, LexLocation span)
        {
            return Locate(new CodeUnaryOperatorExpression(operand, op), span);
        }

        private static CodeExpression CreateNegativeExpression(CodeExpression operand, LexLocation span)
        {
            return CreateUnaryOperatorExpression(operand, UnaryOperatorType.Subtract, span);
        }

        /// <summary>
        /// A table lookup Name[row][column].
        /// </summary>
        private static CodeExpression CreateTableExpression(CodeExpression table, CodeExpression row, CodeExpression column, LexLocation span)
        {
            return Locate(new CodeArrayIndexerExpression(table, row, column), span);
        }

        private static CodeExpression CreateFileNameExpression(CodeExpression fileName, LexLocation span)
        {
            return Locate(new CodeFileNameExpression(fileName), span);
        }

        private static CodeExpression CreateFileNameExpression(CodeExpression fileName, CodeExpressionCollection args, LexLocation span)
        {
            var expression = new CodeFileNameExpression(fileName);
            if (args != null)
            {
                expression.Argses.AddRange(args);
            }
            return Locate(expression, span);
        }

        private static CodeStatement CreateConditionJumpStatement(CodeExpression condition, CodeExpression target, LexLocation span)
        {
            return Locate(new CodeConditionJumpStatement(condition, target), span);
        }

        private static CodeStatement CreateConditionJumpStatement(CodeExpression condition, CodeExpression trueTarget, CodeExpression falseTarget, LexLocation span)
        {
            return Locate(new CodeConditionJumpStatement(condition, trueTarget, falseTarget), span);
        }

        /// <summary>
        /// A jump target: a path name, or a block of statements run in place.
        /// </summary>
        private static CodeExpression CreatePathConditionTarget(CodeExpression target, LexLocation span)
        {
            return Locate(target, span);
        }

        private static CodeExpression CreatePathConditionTarget(CodeStatementCollection statements, LexLocation span)
        {
            return Locate(new CodeStatementBlockExpression(statements ?? new CodeStatementCollection()), span);
        }

        /// <summary>
        /// Adds statement to list, making the list when there is none; a null statement, as an
        /// error rule leaves, is not added.
        /// </summary>
        private static CodeStatementCollection CodeStatementCollectionAddStatement(CodeStatementCollection list, CodeStatement statement)
        {
            if (list == null)
            {
                list = new CodeStatementCollection();
            }
            if (statement != null)
            {
                list.Add(statement);
            }
            return list;
        }

        /// <summary>
        /// Adds expression to list, making the list when there is none; a null expression is not
        /// added.
        /// </summary>
        private static CodeExpressionCollection CodeExpressionCollectionAddExpression(CodeExpressionCollection list, CodeExpression expression)
        {
            if (list == null)
            {
                list = new CodeExpressionCollection();
            }
            if (expression != null)
            {
                list.Add(expression);
            }
            return list;
        }

        #endregion
    }
}
