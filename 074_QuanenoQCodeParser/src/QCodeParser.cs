/*
 * Turns each grammar reduction of a QUT.Gppg shift-reduce parse into CodeDom-style objects,
 * building sections, statements and expressions from the values of the symbols being reduced.
 * DoAction receives the number of the rule being reduced. It reads the right-hand-side values from
 * ValueStack and their positions from LocationStack, where Depth-1 is the last symbol and Depth-n
 * the first of n, and stores the result in CurrentSemanticValue for the left-hand side. Lists grow
 * left-recursively: a one-item rule starts a collection and a longer rule adds to the one its left
 * operand built, so items keep source order. Some rules only call Error with a ParserErrorCodes
 * value, and finished sections are appended to cu.Sections by rules 5 and 6.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

using QUT.Gppg;

using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;

namespace Quaneno.QCode.Parser
{
	public partial class QCodeParser: ShiftReduceParser<ValueType, LexLocation>
	{
  /// <summary>
  /// Runs once per reduction while the right-hand-side symbols are still on ValueStack and
  /// LocationStack, so every index here counts back from the top. In a three-symbol rule, Depth-3
  /// is the first symbol, Depth-2 the middle one and Depth-1 the last.
  /// </summary>
  protected override void DoAction(int action)
  {
    // Rule numbers with no case, such as 1 to 4, 85 or 225, run no code here and leave
    // CurrentSemanticValue as it was when the call began.
    switch (action)
    {
      // Rules 5 and 6 are the only shown actions that touch cu.Sections; each appends the section
      // carried by the last symbol, so sections are added in reduction order. Add is reached
      // through the cast to CodeObjectCollectrion<CodeSection>, so Sections must hold that type at
      // run time or the cast throws.
      case 5:
{
			((CodeObjectCollectrion<CodeSection>) cu.Sections).Add(ValueStack[ValueStack.Depth-1].section);
		}
        break;
      case 6:
{
			((CodeObjectCollectrion<CodeSection>) cu.Sections).Add(ValueStack[ValueStack.Depth-1].section);
		}
        break;
      // Rules 7 to 54 each forward one section value unchanged, so a specific section kind becomes
      // the general section symbol without building a new object.
      case 7:
      case 8:
      case 9:
      case 10:
      case 11:
      case 12:
      case 13:
      case 14:
      case 15:
      case 16:
      case 17:
      case 18:
      case 19:
      case 20:
      case 21:
      case 22:
      case 23:
      case 24:
      case 25:
      case 26:
      case 27:
      case 28:
      case 29:
      case 30:
      case 31:
      case 32:
      case 33:
      case 34:
      case 35:
      case 36:
      case 37:
      case 38:
      case 39:
      case 40:
      case 41:
      case 42:
      case 43:
      case 44:
      case 45:
      case 46:
      case 47:
      case 48:
      case 49:
      case 50:
      case 51:
      case 52:
      case 53:
      case 54:
        CurrentSemanticValue.section = ValueStack[ValueStack.Depth-1].section;
        break;
      // This is the first of two section shapes that recur throughout the switch. With a body,
      // Depth-2 supplies the string passed to CreateSection, Depth-1 the statement list, and the
      // section spans both. Without a body, only the string and span are passed. Rules 61-62,
      // 91-92, 118-119 and the later groups repeat the pattern.
      case 55:
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        break;
      case 56:
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        break;
      case 57:
        // Left-recursive list building: Depth-2 is the list built so far and Depth-1 the next
        // statement. For statements s1 s2 s3, rule 58 runs for s1 and rule 57 for s2 and then s3,
        // leaving them in source order.
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        break;
      case 58:
        // The single-statement alternative passes null where rule 57 passes the list built so far.
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        break;
      case 59:
      case 60:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 61:
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        break;
      case 62:
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        break;
      case 63:
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        break;
      case 64:
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        break;
      case 65:
      case 66:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 67:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 68:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 69:
        // Wraps a bare string token as a snippet at that token's own location, while the statement
        // around it takes the whole span.
        CurrentSemanticValue.statement = CreateExpressionStatement(CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        break;
      case 70:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 71:
        // Assignment over three symbols: the variable string at Depth-3, the assign token at
        // Depth-2, which is dropped, and the value expression at Depth-1; the statement covers all
        // three.
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan);
        break;
      case 72:
        // Error rule for a missing value; the position reported is the end of the whole matched
        // span, the point where the value should have begun.
        this.Error( ParserErrorCodes.ERROR_VALUE_EXPECTED, CurrentLocationSpan.EndLine, CurrentLocationSpan.EndColumn );
        break;
      case 73:
        // Missing assign token: the position is the end of the second-to-last symbol, the point
        // the assign token was expected to follow.
        this.Error( ParserErrorCodes.ERROR_ASSIGN_EXPECTED, LocationStack[LocationStack.Depth - 2].EndLine, LocationStack[LocationStack.Depth - 2].EndColumn );
        break;
      case 74:
        // Builds a product of two number tokens, each operand at its own token location (Depth-3
        // and Depth-1) while the product spans the rule. For operands 4 and 8 the result is
        // Multiply(Primitive 4, Primitive 8); both Value and Literal of each number are passed on.
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreatePrimitiveExpression(ValueStack[ValueStack.Depth-3].number.Value, ValueStack[ValueStack.Depth-3].number.Literal, LocationStack[LocationStack.Depth - 3]), CodeBinaryOperatorType.Multiply, CreatePrimitiveExpression( ValueStack[ValueStack.Depth-1].number.Value, ValueStack[ValueStack.Depth-1].number.Literal, LocationStack[LocationStack.Depth - 1] ), CurrentLocationSpan );
        break;
      case 75:
        // Reports ERROR_INVALID_MATRIX_VALUE over the whole location of the last symbol, not only
        // at its end.
        this.Error( ParserErrorCodes.ERROR_INVALID_MATRIX_VALUE, LocationStack[LocationStack.Depth - 1] );
        break;
      case 76:
        this.Error( ParserErrorCodes.ERROR_TIMES_EXPECTED, LocationStack[LocationStack.Depth - 2].EndLine, LocationStack[LocationStack.Depth - 2].EndColumn );
        break;
      case 77:
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 78:
        this.Error( ParserErrorCodes.ERROR_VALUE_EXPECTED, CurrentLocationSpan.EndLine, CurrentLocationSpan.EndColumn );
        break;
      case 79:
        this.Error( ParserErrorCodes.ERROR_ASSIGN_EXPECTED, LocationStack[LocationStack.Depth - 2].EndLine, LocationStack[LocationStack.Depth - 2].EndColumn );
        break;
      case 80:
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 81:
        this.Error( ParserErrorCodes.ERROR_VALUE_EXPECTED, CurrentLocationSpan.EndLine, CurrentLocationSpan.EndColumn );
        break;
      case 82:
        this.Error( ParserErrorCodes.ERROR_ASSIGN_EXPECTED, LocationStack[LocationStack.Depth - 2].EndLine, LocationStack[LocationStack.Depth - 2].EndColumn );
        break;
      case 83:
{
			// Sets the location by hand from the first and last symbols of the three-symbol rule,
			// so the expression runs from the start of the opening token to the end of the closing
			// one; the list between them comes from Depth-2.
			CurrentSemanticValue.expression = new CodeIOModeArrayInitializersExpression(ValueStack[ValueStack.Depth-2].expressions);
			CurrentSemanticValue.expression.StartLocation = new CodeLocation(LocationStack[LocationStack.Depth-3].StartLine, LocationStack[LocationStack.Depth - 3].StartColumn);
			CurrentSemanticValue.expression.EndLocation= new CodeLocation(LocationStack[LocationStack.Depth- 1].EndLine, LocationStack[LocationStack.Depth - 1].EndColumn);
		}
        break;
      case 84:
        // Empty mode array: the initializer expression is built with no list and placed over the
        // whole span.
        CurrentSemanticValue.expression = CreateExpression(new CodeIOModeArrayInitializersExpression(), CurrentLocationSpan);
        break;
      case 86:
        // Separated-free list step: Depth-2 is the expression list so far and Depth-1 the next
        // element; rule 87 starts the list with null.
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( ValueStack[ValueStack.Depth-2].expressions, ValueStack[ValueStack.Depth-1].expression );
        break;
      case 87:
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( null, ValueStack[ValueStack.Depth-1].expression );
        break;
      case 88:
{
			// Starts a sub-expression holding one element; rule 89 later adds further elements to
			// this same object.
			CodeIOModeSubExpression expr = new CodeIOModeSubExpression( new CodeExpression[] { ValueStack[ValueStack.Depth - 1].expression } );
			CurrentSemanticValue.expression = CreateExpression( expr, CurrentLocationSpan );
		}
        break;
      // Appends to the sub-expression from Depth-3 in place, skipping the token at Depth-2, and
      // passes that same object through CreateExpression with the new span. The 'as' cast yields
      // null for any other type, and reading Initializers from null throws, so Depth-3 has to hold
      // a CodeIOModeSubExpression; rule 88 and earlier runs of 89 are the shown actions that
      // produce one.
      case 89:
{
			((CodeObjectCollectrion<CodeExpression>) (ValueStack[ValueStack.Depth - 3].expression as CodeIOModeSubExpression).Initializers).Add( ValueStack[ValueStack.Depth - 1].expression );
			CodeExpression expr = CreateExpression(ValueStack[ValueStack.Depth - 3].expression,  CurrentLocationSpan);
			CurrentSemanticValue.expression = expr;
		}
        break;
      case 90:
        // Reports the missing value at the end of the second-to-last symbol, unlike rules 72, 78
        // and 81, which use the end of the whole span.
        this.Error( ParserErrorCodes.ERROR_VALUE_EXPECTED, LocationStack[LocationStack.Depth-2].EndLine, LocationStack[LocationStack.Depth-2].EndColumn );
        break;
      case 91:
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        break;
      case 92:
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        break;
      case 93:
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        break;
      case 94:
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        break;
      case 95:
        // Pin arrays: the list at Depth-1 is wrapped in a CodeIoPinArrayInitializerExpression
        // located at that list's symbol, then assigned to the variable string at Depth-3.
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateExpression(new CodeIoPinArrayInitializerExpression(ValueStack[ValueStack.Depth-1].expressions), LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        break;
      case 96:
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan);
        break;
      case 97:
        // Rules 97 and 98 have the same body, assigning a snippet made from the value string at
        // Depth-1.
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        break;
      case 98:
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        break;
      case 99:
        // Rules 99 and 100 are identical, both building pin-setting array initializers from the
        // list at Depth-1; rule 144 repeats the same body.
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateExpression(new CodeIoPinSettingArrayInitializerExpression(ValueStack[ValueStack.Depth-1].expressions), LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        break;
      case 100:
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateExpression(new CodeIoPinSettingArrayInitializerExpression(ValueStack[ValueStack.Depth-1].expressions), LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        break;
      case 101:
        // Number assignment: Value and Literal of the number at Depth-1 become a primitive located
        // at that token.
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreatePrimitiveExpression(ValueStack[ValueStack.Depth-1].number.Value, ValueStack[ValueStack.Depth-1].number.Literal, LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan);
        break;
      case 102:
        // Reports ERROR_INVALID_EXPRESSION over the full span and sets no statement value.
        this.Error( ParserErrorCodes.ERROR_INVALID_EXPRESSION, CurrentLocationSpan );
        break;
      case 103:
{
			CurrentSemanticValue.expression = CreateExpression( new CodeStartArrayInitializerExpression( 
								   CreateExpression(new CodeIoPinArrayInitializerExpression(ValueStack[ValueStack.Depth-3].expressions), LocationStack[LocationStack.Depth - 3] ),
								   CreateExpression( new CodeIoPinArrayInitializerExpression(ValueStack[ValueStack.Depth-1].expressions), LocationStack[LocationStack.Depth - 1] )), CurrentLocationSpan );
		}
        break;
      case 104:
        // Bracketed list: Depth-2 is the list between the brackets, passed on as is so the bracket
        // tokens add nothing to the tree.
        CurrentSemanticValue.expressions = ValueStack[ValueStack.Depth-2].expressions;
        break;
      case 105:
        // Empty brackets call CodeExpressionCollectionAddExpression with null for both the list
        // and the element, and that call is where this rule gets its list value.
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, null);
        break;
      case 106:
        // Separated list: Depth-3 is the list so far, Depth-2 the separator token, which is
        // skipped, and Depth-1 the new element.
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( ValueStack[ValueStack.Depth-3].expressions, ValueStack[ValueStack.Depth-1].expression );
        break;
      case 107:
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, ValueStack[ValueStack.Depth-1].expression );
        break;
      case 108:
      case 109:
        // Both rules turn the last token's string into a snippet located at the whole span.
        CurrentSemanticValue.expression = CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        break;
      case 110:
        CurrentSemanticValue.expressions = ValueStack[ValueStack.Depth-2].expressions;
        break;
      // Reports the bad list yet still sets a list value through the same null, null call rule 105
      // uses, so the enclosing rule reads a list from this symbol as it would after a valid one.
      case 111:
{
			this.Error( ParserErrorCodes.ERROR_INVALID_EXPRESSION, CurrentLocationSpan );
			CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, null);
		}
        break;
      case 112:
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( ValueStack[ValueStack.Depth-3].expressions, ValueStack[ValueStack.Depth-1].expression );
        break;
      case 113:
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, ValueStack[ValueStack.Depth-1].expression );
        break;
      // Setting pairs: the string at Depth-3 is the left part, Depth-2 a separator, and Depth-1
      // the right part. Rules 114, 115 and 117 make both parts snippets, while rule 116 makes the
      // right part a primitive number.
      case 114:
      case 115:
        CurrentSemanticValue.expression = CreateExpression(new CodeIoSettingSubExpression(CreateSnippetExpression(ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1])), CurrentLocationSpan);
        break;
      case 116:
        CurrentSemanticValue.expression = CreateExpression(new CodeIoSettingSubExpression(CreateSnippetExpression(ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CreatePrimitiveExpression(ValueStack[ValueStack.Depth-1].number.Value, ValueStack[ValueStack.Depth-1].number.Literal, LocationStack[LocationStack.Depth-1])), CurrentLocationSpan);
        break;
      case 117:
        CurrentSemanticValue.expression = CreateExpression(new CodeIoSettingSubExpression(CreateSnippetExpression(ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1])), CurrentLocationSpan);
        break;
      // Many section kinds share these bodies; each case list groups the rules of one shape across
      // those kinds.
      case 118:
      case 120:
      case 126:
      case 132:
      case 138:
      case 145:
      case 157:
      case 166:
      case 178:
      case 189:
      case 209:
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        break;
      case 119:
      case 121:
      case 127:
      case 133:
      case 139:
      case 146:
      case 158:
      case 167:
      case 179:
      case 190:
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        break;
      case 122:
      case 128:
      case 134:
      case 140:
      case 147:
      case 159:
      case 168:
      case 180:
      case 191:
      case 211:
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        break;
      case 123:
      case 129:
      case 135:
      case 141:
      case 148:
      case 160:
      case 169:
      case 181:
      case 192:
      case 212:
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        break;
      // Assigns a snippet of the Depth-1 string to the Depth-3 variable string, shared by several
      // section kinds.
      case 124:
      case 130:
      case 136:
      case 142:
      case 161:
      case 162:
        CurrentSemanticValue.statement = CreateVariableAssignStatement( ValueStack[ValueStack.Depth-3].sval, CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan );
        break;
      case 125:
      // Rules 125, 131 and 137 only report the invalid expression over the whole span.
      case 131:
      case 137:
        this.Error( ParserErrorCodes.ERROR_INVALID_EXPRESSION, CurrentLocationSpan );
        break;
      case 143:
        // Assigns a number as a primitive, the same body as rule 101.
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreatePrimitiveExpression(ValueStack[ValueStack.Depth-1].number.Value, ValueStack[ValueStack.Depth-1].number.Literal, LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan);
        break;
      case 144:
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateExpression(new CodeIoPinSettingArrayInitializerExpression(ValueStack[ValueStack.Depth-1].expressions), LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        break;
      case 149:
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan);
        break;
      case 150:
        // ERROR_FILE_PATH_EXPECTED is placed at the end of the whole span, the point where a path
        // should have followed.
        this.Error( ParserErrorCodes.ERROR_FILE_PATH_EXPECTED, CurrentLocationSpan.EndLine, CurrentLocationSpan.EndColumn );
        break;
      case 151:
        this.Error( ParserErrorCodes.ERROR_ASSIGN_EXPECTED, LocationStack[LocationStack.Depth - 2].EndLine, LocationStack[LocationStack.Depth - 2].EndColumn );
        break;
      case 152:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 153:
        // File name with arguments: Depth-2 is the name string made into a snippet and Depth-1 the
        // argument list; rule 154 is the form without arguments, located at the name token.
        CurrentSemanticValue.expression = CreateFileNameExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-2].sval, LocationStack[LocationStack.Depth-2] ), ValueStack[ValueStack.Depth-1].expressions, CurrentLocationSpan );
        break;
      case 154:
        CurrentSemanticValue.expression = CreateFileNameExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), LocationStack[LocationStack.Depth-1] );
        break;
      case 155:
        // Each further file-name argument is a snippet at its own token location, appended after
        // those already gathered at Depth-2.
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( ValueStack[ValueStack.Depth-2].expressions, CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ) );
        break;
      case 156:
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( null, CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ) );
        break;
      case 163:
        // State statements: with a body, Depth-2 is the state's string and Depth-1 its statements;
        // rule 164 passes only the string.
        CurrentSemanticValue.statement = CreateStatement( new CodeStateStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements ), CurrentLocationSpan );
        break;
      case 164:
        CurrentSemanticValue.statement = CreateStatement( new CodeStateStatement( ValueStack[ValueStack.Depth-1].sval ), CurrentLocationSpan );
        break;
      case 165:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 170:
      case 182:
        // IO state statement: the string at Depth-2 and the state expression at Depth-1; rules 171
        // and 183 are the form without an expression.
        CurrentSemanticValue.statement = CreateStatement( new CodeIOStateStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].expression ), CurrentLocationSpan );
        break;
      case 171:
      case 183:
        CurrentSemanticValue.statement = CreateStatement( new CodeIOStateStatement( ValueStack[ValueStack.Depth-1].sval ), CurrentLocationSpan );
        break;
      case 172:
      case 184:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 173:
      // Appends an element to the CodeIOStateExpression at Depth-2 in place, with no separator
      // symbol between. As in rule 89, the 'as' cast needs that exact type, which rules 174 and
      // 186 create.
      case 185:
{
			((CodeObjectCollectrion<CodeExpression>) (ValueStack[ValueStack.Depth-2].expression as CodeIOStateExpression).Initializers).Add( ValueStack[ValueStack.Depth-1].expression );
			CurrentSemanticValue.expression = CreateExpression(ValueStack[ValueStack.Depth-2].expression, CurrentLocationSpan);
		}
        break;
      case 174:
      case 186:
{
			CodeIOStateExpression expr = new CodeIOStateExpression(new CodeExpression[] { ValueStack[ValueStack.Depth-1].expression });
			CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
		}
        break;
      case 175:
{
			// Single-value IO state sub-expression holding one snippet at its token's location.
			CodeExpression value = CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
			CodeIOStateSubExpression expr = new CodeIOStateSubExpression(new CodeExpression[] { value });
			CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
		}
        break;
      case 176:
{
			CodeExpression value = CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
			CodeIOStateSubExpression expr = new CodeIOStateSubExpression(new CodeExpression[] { new CodeSnippetExpression(string.Empty), value });
			CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
		}
        break;
      case 177:
{
			// Two-part sub-expression from adjacent tokens at Depth-2 and Depth-1, each snippet at
			// its own token location.
			CodeExpression first = CreateSnippetExpression( ValueStack[ValueStack.Depth-2].sval, LocationStack[LocationStack.Depth-2] );
			CodeExpression second = CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
			CodeIOStateSubExpression expr = new CodeIOStateSubExpression(new CodeExpression[] { first, second });
			CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
		}
        break;
      case 187:
      case 188:
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        break;
      case 193:
        // Table statement: the table's string at Depth-2 and the table body expression at Depth-1.
        CurrentSemanticValue.statement = CreateStatement( new CodeTableStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].expression ), CurrentLocationSpan );
        break;
      case 194:
        // Missing opening brace is reported at the end of the last symbol; rule 196 does the same
        // for the closing brace.
        this.Error( ParserErrorCodes.ERROR_OPEN_CURLY_BRACE_EXPECTED, LocationStack[LocationStack.Depth-1].EndLine, LocationStack[LocationStack.Depth-1].EndColumn );
        break;
      case 195:
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-2].expression;
        break;
      case 196:
        this.Error( ParserErrorCodes.ERROR_CLOSE_CURLY_BRACE_EXPECTED, LocationStack[LocationStack.Depth-1].EndLine, LocationStack[LocationStack.Depth-1].EndColumn );
        break;
      case 197:
        // ERROR_TABLE_EMPTY covers the whole rule span rather than a single point.
        this.Error( ParserErrorCodes.ERROR_TABLE_EMPTY, CurrentLocationSpan );
        break;
      case 198:
        this.Error( ParserErrorCodes.ERROR_TABLE_VALUE_EXPECTED, LocationStack[LocationStack.Depth-1].EndLine, LocationStack[LocationStack.Depth-1].EndColumn );
        break;
      case 199:
        // Appends a row to the table initializer from Depth-3, skipping the separator at Depth-2.
        // When the new row is null, nothing is added and CurrentSemanticValue.expression is not
        // set in this action.
        if ( ValueStack[ValueStack.Depth-1].expression != null )
        {
			((CodeObjectCollectrion<CodeExpression>) (ValueStack[ValueStack.Depth-3].expression as CodeTableArrayInitializersExpression).Initializers).Add( ValueStack[ValueStack.Depth-1].expression );
			CurrentSemanticValue.expression = CreateExpression(ValueStack[ValueStack.Depth-3].expression, CurrentLocationSpan);
        }
        break;
      case 200:
        // Starts the table list with its first row, but only when that row is not null; a null
        // first row produces no list in this action.
        if ( ValueStack[ValueStack.Depth-1].expression != null )
        {
			CodeTableArrayInitializersExpression expr = new CodeTableArrayInitializersExpression(new CodeExpression[] { ValueStack[ValueStack.Depth-1].expression });
			CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
        }
        break;
      case 201:
        // Drops the delimiting tokens and passes the inner expression at Depth-2 on.
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-2].expression;
        break;
      case 202:
        this.Error( ParserErrorCodes.ERROR_TABLE_VALUE_EXPECTED, LocationStack[LocationStack.Depth-2].EndLine, LocationStack[LocationStack.Depth-2].EndColumn );
        break;
      case 203:
        this.Error( ParserErrorCodes.ERROR_TABLE_VALUE_EXPECTED, LocationStack[LocationStack.Depth-1].EndLine, LocationStack[LocationStack.Depth-1].EndColumn );
        break;
      case 204:
{
			// After reporting the missing value this still yields an empty
			// CodeArrayInitializerExpression over the span, so the enclosing rule has an
			// expression to read.
			this.Error( ParserErrorCodes.ERROR_TABLE_VALUE_EXPECTED, LocationStack[LocationStack.Depth-3].EndLine, LocationStack[LocationStack.Depth-3].EndColumn );
			CurrentSemanticValue.expression = CreateExpression(new CodeArrayInitializerExpression(), CurrentLocationSpan);
		}
        break;
      case 205:
        // Same null-guarded append as rule 199 but for a plain CodeArrayInitializerExpression, so
        // the Depth-3 value must be that type; rules 204 and 206 create it.
        if ( ValueStack[ValueStack.Depth-1].expression != null )
        {
			((CodeObjectCollectrion<CodeExpression>) (ValueStack[ValueStack.Depth-3].expression as CodeArrayInitializerExpression).Initializers).Add( ValueStack[ValueStack.Depth-1].expression );
			CurrentSemanticValue.expression = CreateExpression(ValueStack[ValueStack.Depth-3].expression, CurrentLocationSpan);
        }
        break;
      case 206:
        if ( ValueStack[ValueStack.Depth-1].expression != null )
        {
			CodeArrayInitializerExpression expr = new CodeArrayInitializerExpression(new CodeExpression[] { ValueStack[ValueStack.Depth-1].expression });
			CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
        }
        break;
      case 207:
      case 208:
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        break;
      case 210:
        // Unlike most section rules, this one locates the section at the name token alone rather
        // than at CurrentLocationSpan; rules 282 to 292 do the same.
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]);
        break;
      case 213:
        // Path statements: with a body, Depth-2 is the path string and Depth-1 its statements;
        // rule 214 is the form without a body.
        CurrentSemanticValue.statement = CreateStatement( new CodePathStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements ), CurrentLocationSpan );
        break;
      case 214:
        CurrentSemanticValue.statement = CreateStatement( new CodePathStatement( ValueStack[ValueStack.Depth-1].sval ), CurrentLocationSpan );
        break;
      case 215:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 216:
        // ERROR_PATH_LABEL is reported at the end of the last symbol.
        this.Error( ParserErrorCodes.ERROR_PATH_LABEL, LocationStack[LocationStack.Depth-1].EndLine, LocationStack[LocationStack.Depth-1].EndColumn );
        break;
      case 217:
        // Path body list with a separator token at Depth-2 between the list so far and the next
        // statement.
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-3].statements, ValueStack[ValueStack.Depth-1].statement);
        break;
      case 218:
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        break;
      case 219:
      case 220:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 221:
{
			// Array element assignment over six symbols: Depth-6 and Depth-4 are the two index
			// expressions, kept in that order in the array given to CodeArrayAssignStatement, and
			// Depth-1 is the assigned value. Depth-5, Depth-3 and Depth-2 are tokens that are
			// dropped.
			CodeStatement statement = new CodeArrayAssignStatement( new CodeExpression[] { ValueStack[ValueStack.Depth-6].expression, ValueStack[ValueStack.Depth-4].expression }, ValueStack[ValueStack.Depth-1].expression );
			CurrentSemanticValue.statement = CreateStatement( statement, CurrentLocationSpan );
		}
        break;
      case 222:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 223:
        CurrentSemanticValue.statement = CreateStatement( new CodeExpressionStatement( ValueStack[ValueStack.Depth-1].expression ), CurrentLocationSpan );
        break;
      case 224:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 226:
        // Boolean negation of an expression operand; the unary node and the statement around it
        // both take the full span.
        CurrentSemanticValue.statement = CreateExpressionStatement( CreateUnaryOperatorExpression( ValueStack[ValueStack.Depth-1].expression, UnaryOperatorType.BooleanNot, CurrentLocationSpan ), CurrentLocationSpan );
        break;
      case 227:
        // Same as rule 226 but the operand is a bare token made into a snippet at its own
        // location.
        CurrentSemanticValue.statement = CreateExpressionStatement( CreateUnaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), UnaryOperatorType.BooleanNot, CurrentLocationSpan ), CurrentLocationSpan );
        break;
      case 228:
        // Postfix forms: the operand is at Depth-2 because the operator token comes last, at
        // Depth-1.
        CurrentSemanticValue.statement = CreateExpressionStatement( CreateUnaryOperatorExpression( ValueStack[ValueStack.Depth-2].expression, UnaryOperatorType.PostIncrement, CurrentLocationSpan ), CurrentLocationSpan );
        break;
      case 229:
        CurrentSemanticValue.statement = CreateExpressionStatement( CreateUnaryOperatorExpression( ValueStack[ValueStack.Depth-2].expression, UnaryOperatorType.PostDecrement, CurrentLocationSpan ), CurrentLocationSpan );
        break;
      case 230:
      case 231:
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan);
        break;
      case 232:
        // Add and subtract as standalone statements wrapped in CodeExpressionStatement; rules 235
        // and 236 build the same operators as expressions.
        CurrentSemanticValue.statement = CreateStatement( new CodeExpressionStatement( CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.Add, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan ) ), CurrentLocationSpan );
        break;
      case 233:
        CurrentSemanticValue.statement = CreateStatement( new CodeExpressionStatement( CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.Subtract, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan ) ), CurrentLocationSpan );
        break;
      case 234:
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        break;
      case 235:
        // Binary operators in rules 235 to 241 share one form: left operand at Depth-3, operator
        // token at Depth-2, right operand at Depth-1, with the node spanning both operands.
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.Add, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 236:
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.Subtract, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 237:
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.BooleanOr, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 238:
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.BooleanAnd, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 239:
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.Divide, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 240:
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.ShiftRight, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 241:
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.ShiftLeft, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 242:
        // Parentheses: the inner expression at Depth-2 passes through, so grouping shapes the tree
        // without adding a node.
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-2].expression;
        break;
      case 243:
        // Seven-symbol table expression: the operands come from Depth-7, Depth-5 and Depth-2, in
        // that order; the other four symbols are tokens that are dropped.
        CurrentSemanticValue.expression = CreateTableExpression( ValueStack[ValueStack.Depth-7].expression, ValueStack[ValueStack.Depth-5].expression, ValueStack[ValueStack.Depth-2].expression, CurrentLocationSpan );
        break;
      case 244:
{
				((CodeObjectCollectrion<CodeExpression>) (ValueStack[ValueStack.Depth-2].expression as CodePathIOStateExpression).Initializers).Add( ValueStack[ValueStack.Depth-1].expression );
				// Appends to the CodePathIOStateExpression at Depth-2 in place; rule 245 creates
				// that object with its first element.
				CurrentSemanticValue.expression = CreateExpression(ValueStack[ValueStack.Depth-2].expression, CurrentLocationSpan);
			}
        break;
      case 245:
{
				CodePathIOStateExpression expr = new CodePathIOStateExpression(new CodeExpression[] { ValueStack[ValueStack.Depth-1].expression });
				CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
			}
        break;
      case 246:
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.Multiply, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 247:
        // Equality here compares two full expressions, unlike rules 270 to 275, whose left side is
        // always a snippet of a token string.
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( ValueStack[ValueStack.Depth-3].expression, CodeBinaryOperatorType.Equality, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 248:
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        break;
      case 249:
        // Call statement: the method name string at Depth-4 and the argument list at Depth-2, with
        // the surrounding tokens dropped.
        CurrentSemanticValue.statement = CreateStatement( new CodeExpressionStatement( new CodeMethodInvokeExpression( ValueStack[ValueStack.Depth-4].sval, ValueStack[ValueStack.Depth-2].expressions ) ), CurrentLocationSpan );
        break;
      case 250:
{
			// First argument at Depth-3, then every element of the list at Depth-1 is added after
			// it, so a first argument a and a list [b, c] give [a, b, c].
			CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( null, ValueStack[ValueStack.Depth-3].expression );
			((CodeObjectCollectrion<CodeExpression>)CurrentSemanticValue.expressions).AddRange( ValueStack[ValueStack.Depth-1].expressions );
		}
        break;
      case 251:
        CurrentSemanticValue.expressions = ValueStack[ValueStack.Depth-1].expressions;
        break;
      case 252:
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, ValueStack[ValueStack.Depth-1].expression);
        break;
      case 253:
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( ValueStack[ValueStack.Depth-3].expressions, ValueStack[ValueStack.Depth-1].expression);
        break;
      case 254:
        CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, ValueStack[ValueStack.Depth-1].expression);
        break;
      case 255:
{
			// Builds a list whose first element is a snippet of the Depth-2 string and whose
			// second is the expression at Depth-1; rule 256 appends a whole list instead.
			CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, CreateSnippetExpression( ValueStack[ValueStack.Depth-2].sval, LocationStack[LocationStack.Depth-2]) );
			CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression( CurrentSemanticValue.expressions, ValueStack[ValueStack.Depth-1].expression);
		}
        break;
      case 256:
{
			CurrentSemanticValue.expressions = CodeExpressionCollectionAddExpression(null, CreateSnippetExpression( ValueStack[ValueStack.Depth-2].sval, LocationStack[LocationStack.Depth-2]) );
			((CodeObjectCollectrion<CodeExpression>)CurrentSemanticValue.expressions).AddRange( ValueStack[ValueStack.Depth-1].expressions);
		}
        break;
      case 257:
      case 258:
      case 259:
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        break;
      case 260:
        // Joins a string and an expression with a colon into one snippet text; string
        // concatenation puts in whatever the expression object's ToString returns.
        CurrentSemanticValue.expression = CreateSnippetExpression(ValueStack[ValueStack.Depth-2].sval + ":" + ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan);
        break;
      case 261:
        // Joins two strings with a colon, so the strings A and B give the snippet text A:B.
        CurrentSemanticValue.expression = CreateSnippetExpression(ValueStack[ValueStack.Depth-2].sval + ":" + ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        break;
      case 262:
        // Conditional jump with two parts (Depth-3 and Depth-1) or, in rule 263, three parts
        // (Depth-5, Depth-3 and Depth-1).
        CurrentSemanticValue.statement = CreateConditionJumpStatement(ValueStack[ValueStack.Depth-3].expression, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 263:
        CurrentSemanticValue.statement = CreateConditionJumpStatement(ValueStack[ValueStack.Depth-5].expression, ValueStack[ValueStack.Depth-3].expression, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 264:
{
				// Builds a switch jump only when the string at Depth-6 contains switch in any
				// letter case; Regex.IsMatch finds the pattern anywhere, so Switch and SWITCH both
				// match. When it does not match, no statement value is set in this action. The
				// switch subject comes from Depth-4 and the match array from Depth-1.
				if ( System.Text.RegularExpressions.Regex.IsMatch(ValueStack[ValueStack.Depth-6].sval, "switch", System.Text.RegularExpressions.RegexOptions.IgnoreCase ) )
				CurrentSemanticValue.statement = CreateStatement( new CodeSwitchJumpStatement( ValueStack[ValueStack.Depth-4].expression, ValueStack[ValueStack.Depth-1].expression ), CurrentLocationSpan );
		}
        break;
      case 265:
        // Jump target from a single expression, or in rule 266 from a statement list between two
        // tokens.
        CurrentSemanticValue.expression = CreatePathConditionTarget( ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 266:
        CurrentSemanticValue.expression = CreatePathConditionTarget( ValueStack[ValueStack.Depth-2].statements, CurrentLocationSpan );
        break;
      case 267:
        // Switch match array wraps the list at Depth-2.
        CurrentSemanticValue.expression = CreateExpression( new CodeSwitchJumpMatchArrayExpression( ValueStack[ValueStack.Depth-2].expressions ), CurrentLocationSpan );
        break;
      case 268:
{
			((CodeObjectCollectrion<CodeExpression>) ValueStack[ValueStack.Depth-3].expressions).Add(ValueStack[ValueStack.Depth - 1].expression);
			// Adds the element at Depth-1 straight to the list from Depth-3 and returns that same
			// list object, skipping the separator at Depth-2.
			CurrentSemanticValue.expressions = ValueStack[ValueStack.Depth-3].expressions;
		}
        break;
      case 269:
{
			// The first match element starts a new CodeExpressionCollection, built directly rather
			// than through CodeExpressionCollectionAddExpression.
			CurrentSemanticValue.expressions = new CodeExpressionCollection(); 
			((CodeObjectCollectrion<CodeExpression>) CurrentSemanticValue.expressions).Add(ValueStack[ValueStack.Depth-1].expression); 
		}
        break;
      case 270:
      case 277:
        // Comparisons in rules 270 to 278 all put a snippet of the Depth-3 string on the left and
        // the Depth-1 expression on the right; rules 270 and 277 use CodeBinaryOperatorType.Assign
        // as the operator.
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CodeBinaryOperatorType.Assign, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 271:
      case 278:
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CodeBinaryOperatorType.NotEqual, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 272:
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CodeBinaryOperatorType.GreaterThanOrEqual, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 273:
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CodeBinaryOperatorType.LessThanOrEqual, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 274:
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CodeBinaryOperatorType.GreaterThan, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 275:
        CurrentSemanticValue.expression = CreateBinaryOperatorExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3]), CodeBinaryOperatorType.LessThan, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 276:
      case 279:
      case 280:
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        break;
      case 281:
      case 283:
      case 285:
      case 287:
      case 289:
      case 291:
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan);
        break;
      case 282:
      case 284:
      case 286:
      case 288:
      case 290:
      case 292:
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]);
        break;
      // Further section kinds reuse the shared list-building bodies: Depth-2 is the list so far
      // and Depth-1 the next statement.
      case 293:
      case 309:
      case 324:
      case 329:
      case 349:
      case 357:
      case 364:
      case 410:
      case 418:
      case 425:
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-2].statements, ValueStack[ValueStack.Depth-1].statement);
        break;
      case 294:
      case 310:
      case 325:
      case 330:
      case 350:
      case 358:
      case 365:
      case 411:
      case 419:
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        break;
      case 295:
      case 296:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 297:
      case 299:
      case 301:
      case 303:
      case 305:
      case 307:
      case 318:
      case 320:
      case 322:
      case 332:
      case 334:
      case 336:
      case 338:
      case 340:
      case 342:
      case 344:
      case 346:
      case 347:
      case 353:
      case 355:
      case 362:
      case 369:
      case 371:
      case 373:
      case 375:
      case 377:
      case 408:
      case 416:
      case 424:
        CurrentSemanticValue.section = CreateSection( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements, CurrentLocationSpan );
        break;
      case 298:
      case 300:
      case 302:
      case 304:
      case 306:
      case 308:
      case 319:
      case 321:
      case 323:
      case 333:
      case 335:
      case 337:
      case 339:
      case 341:
      case 343:
      case 345:
      case 348:
      case 354:
      case 356:
      case 363:
      case 370:
      case 372:
      case 374:
      case 376:
      case 378:
      case 409:
      case 417:
        CurrentSemanticValue.section = CreateSection(ValueStack[ValueStack.Depth-1].sval, CurrentLocationSpan);
        break;
      case 311:
        CurrentSemanticValue.statement = CreateStatement( new CodePathStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements ), CurrentLocationSpan );
        break;
      case 312:
        CurrentSemanticValue.statement = CreateStatement( new CodePathStatement( ValueStack[ValueStack.Depth-1].sval ), CurrentLocationSpan );
        break;
      case 313:
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-3].statements, ValueStack[ValueStack.Depth-1].statement);
        break;
      case 314:
        CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(null, ValueStack[ValueStack.Depth-1].statement);
        break;
      case 315:
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan);
        break;
      case 316:
        this.Error( ParserErrorCodes.ERROR_VALUE_EXPECTED, CurrentLocationSpan.EndLine, CurrentLocationSpan.EndColumn );
        break;
      case 317:
        // Assignment with no value: the only symbol is the variable string, and null is passed as
        // the value expression.
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-1].sval, null, CurrentLocationSpan);
        break;
      case 326:
        CurrentSemanticValue.statement = CreateStatement( new CodeStateStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].statements ), CurrentLocationSpan );
        break;
      case 327:
        CurrentSemanticValue.statement = CreateStatement( new CodeStateStatement( ValueStack[ValueStack.Depth-1].sval ), CurrentLocationSpan );
        break;
      case 328:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 331:
        CurrentSemanticValue.statement = CreateStatement( new CodeExpressionStatement( ValueStack[ValueStack.Depth-1].expression ), CurrentLocationSpan );
        break;
      case 352:
      case 412:
      case 420:
        // A file name standing alone becomes an expression statement whose file name expression is
        // located at the name token.
        CurrentSemanticValue.statement = CreateExpressionStatement(	CreateFileNameExpression(CreateSnippetExpression(ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1]), LocationStack[LocationStack.Depth-1]), CurrentLocationSpan);
        break;
      case 359:
      case 360:
      case 366:
      case 367:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 379:
      case 397:
{
			((CodeObjectCollectrion<CodeStatement>) ValueStack[ValueStack.Depth-2].statements).Add(ValueStack[ValueStack.Depth-1].statement);
			CurrentSemanticValue.statements = ValueStack[ValueStack.Depth-2].statements;
		}
        break;
      case 380:
      case 398:
{
			CurrentSemanticValue.statements = new CodeStatementCollection();
			((CodeObjectCollectrion<CodeStatement>) CurrentSemanticValue.statements).Add(ValueStack[ValueStack.Depth-1].statement);
		}
        break;
      case 381:
      case 382:
      case 383:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 384:
      case 394:
        // Same snippet assignment as rule 124, for these section kinds.
        CurrentSemanticValue.statement = CreateVariableAssignStatement( ValueStack[ValueStack.Depth-3].sval, CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan );
        break;
      case 385:
      case 395:
        this.Error( ParserErrorCodes.ERROR_VALUE_EXPECTED, CurrentLocationSpan.EndLine, CurrentLocationSpan.EndColumn );
        break;
      case 386:
      case 396:
        // Here the missing assign token is reported at the end of the last symbol, not the
        // second-to-last as in rule 73.
        this.Error( ParserErrorCodes.ERROR_ASSIGN_EXPECTED, LocationStack[LocationStack.Depth-1].EndLine, LocationStack[LocationStack.Depth-1].EndColumn );
        break;
      case 387:
        // IO state statement with its expression at Depth-1; rule 388 is the form with no
        // expression.
        CurrentSemanticValue.statement = CreateStatement( new CodeIOStateStatement( ValueStack[ValueStack.Depth-2].sval, ValueStack[ValueStack.Depth-1].expression ), CurrentLocationSpan );
        break;
      case 388:
        CurrentSemanticValue.statement = CreateStatement( new CodeIOStateStatement( ValueStack[ValueStack.Depth-1].sval ), CurrentLocationSpan );
        break;
      case 389:
{
			((CodeObjectCollectrion<CodeExpression>) (ValueStack[ValueStack.Depth-2].expression as CodeIOStateExpression).Initializers).Add( ValueStack[ValueStack.Depth-1].expression );
			CurrentSemanticValue.expression = CreateExpression(ValueStack[ValueStack.Depth-2].expression, CurrentLocationSpan);
		}
        break;
      case 390:
{
			CodeIOStateExpression expr = new CodeIOStateExpression(new CodeExpression[] { ValueStack[ValueStack.Depth-1].expression });
			CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
		}
        break;
      case 391:
{
			CodeExpression value = CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
			CodeIOStateSubExpression expr = new CodeIOStateSubExpression(new CodeExpression[] { value });
			CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
		}
        break;
      case 392:
{
			CodeExpression value = CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
			CodeIOStateSubExpression expr = new CodeIOStateSubExpression(new CodeExpression[] { new CodeSnippetExpression(string.Empty), value });
			CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
		}
        break;
      case 393:
{
			// Unlike rule 177, the two parts are separated by a token at Depth-2, so they come
			// from Depth-3 and Depth-1.
			CodeExpression first = CreateSnippetExpression( ValueStack[ValueStack.Depth-3].sval, LocationStack[LocationStack.Depth-3] );
			CodeExpression second = CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
			CodeIOStateSubExpression expr = new CodeIOStateSubExpression(new CodeExpression[] { first, second });
			CurrentSemanticValue.expression = CreateExpression(expr, CurrentLocationSpan);
		}
        break;
      case 399:
        // Comment text at Depth-1 becomes a comment statement located at that token.
        CurrentSemanticValue.statement = CreateCommentStatement( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
        break;
      case 400:
        // A bare token becomes a snippet located at that token.
        CurrentSemanticValue.expression = CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] );
        break;
      case 401:
        // Unary minus: the operand at Depth-1 goes to CreateNegativeExpression with the full span.
        CurrentSemanticValue.expression = CreateNegativeExpression( ValueStack[ValueStack.Depth-1].expression, CurrentLocationSpan );
        break;
      case 402:
        CurrentSemanticValue.expression = ValueStack[ValueStack.Depth-1].expression;
        break;
      case 403:
        CurrentSemanticValue.expression = CreatePrimitiveExpression( ValueStack[ValueStack.Depth-1].number.Value, ValueStack[ValueStack.Depth-1].number.Literal, LocationStack[LocationStack.Depth-1] );
        break;
      case 407:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 413:
      case 421:
        // File-name assignment: the string at Depth-1 becomes a file name expression located at
        // its token and is assigned to the Depth-3 variable string.
        CurrentSemanticValue.statement = CreateVariableAssignStatement(ValueStack[ValueStack.Depth-3].sval, CreateFileNameExpression( CreateSnippetExpression( ValueStack[ValueStack.Depth-1].sval, LocationStack[LocationStack.Depth-1] ), LocationStack[LocationStack.Depth-1] ), CurrentLocationSpan );
        break;
      case 414:
      case 422:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 426:
{
			// Adds two statements, Depth-2 then Depth-1, to the list from Depth-3 in one
			// reduction, keeping their order; the second call takes the list returned by the
			// first.
			CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(ValueStack[ValueStack.Depth-3].statements, ValueStack[ValueStack.Depth-2].statement );
			CurrentSemanticValue.statements = CodeStatementCollectionAddStatement(CurrentSemanticValue.statements, ValueStack[ValueStack.Depth-1].statement );
		}
        break;
      case 428:
        // Labeled statement: label string at Depth-4 and wrapped statement at Depth-2, with the
        // tokens at Depth-3 and Depth-1 dropped; rule 429 is a label with no statement.
        CurrentSemanticValue.statement = CreateStatement( new CodeLabeledStatement() { Label = ValueStack[ValueStack.Depth-4].sval, Statement = ValueStack[ValueStack.Depth-2].statement }, CurrentLocationSpan );
        break;
      case 429:
        CurrentSemanticValue.statement = CreateStatement( new CodeLabeledStatement() { Label = ValueStack[ValueStack.Depth-2].sval }, CurrentLocationSpan );
        break;
      case 430:
        CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-1].statement;
        break;
      case 431:
        // Raw text starts as an empty CodeRawTextStatement spanning the rule.
        CurrentSemanticValue.statement = CreateStatement( new CodeRawTextStatement(), CurrentLocationSpan );
        break;
      case 432:
{
		// Adds the next text to the raw text statement from Depth-2 and keeps that same object, so
		// repeated reductions build one statement piece by piece. The hard cast throws if Depth-2
		// holds any other statement type.
		CurrentSemanticValue.statement = ValueStack[ValueStack.Depth-2].statement;
		((CodeRawTextStatement)CurrentSemanticValue.statement).AddText( ValueStack[ValueStack.Depth-1].sval );
	}
        break;
      case 433:
{
		// Starts raw text with its first piece, then passes the object through CreateStatement
		// with the span, unlike rule 432, which reuses the existing object without that call.
		CurrentSemanticValue.statement = new CodeRawTextStatement();
		((CodeRawTextStatement)CurrentSemanticValue.statement).AddText( ValueStack[ValueStack.Depth-1].sval );
		CurrentSemanticValue.statement = CreateStatement( CurrentSemanticValue.statement, CurrentLocationSpan );
	}
        break;
    }
  }
	}
}
