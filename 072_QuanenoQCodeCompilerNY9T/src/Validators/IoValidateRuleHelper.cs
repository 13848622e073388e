/*
 * Finds source locations for IO validation errors by walking the syntax node that NY9TIoSetting
 * returns for a statement type. Each lookup fetches one statement node, narrows to the child
 * expression holding pins or reserved words, and returns the first matching token's location.
 * Every miss, whether a missing node, a node of another shape or no match, yields
 * Location.NO_LOCATION, so callers can hand the result straight to the error collector.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.IOPinMappings;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Services;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Syntax;
using System.Linq;
using INode = Quaneno.QCode.Syntax.INode;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
	internal static class IoValidateRuleHelper
	{
		public static ITextLocation FindPinLocationOfPinStatement( NY9TIoSetting ioSetting, PinName pin )
		{
			// The statement type is derived from the pin, so each pin maps to one statement node;
			// a node that is not an ExpressionAssignStatement is handled as if there were no node.
			var node = ioSetting.GetStatementNodes( NY9TIoStatementTypeUtil.GetIoStatementType( pin ) ) as ExpressionAssignStatement;
			if ( node == null )
			{
				return Location.NO_LOCATION;
			}

			// Get IoStatement pin token not setting value token
			var pinToken = node.Children.OfType<PinToken>().FirstOrDefault();
			if ( pinToken == null )
			{
				return Location.NO_LOCATION;
			}

			return pinToken.Location;
		}

		public static ITextLocation FindPinLocationOfPhResistorStatement( NY9TIoSetting setting, PinName pin )
		{
			ExpressionAssignStatement phResistor = setting.GetStatementNodes( NY9TIoStatementType.IO_INPUT_RESISTOR ) as ExpressionAssignStatement;
			ArrayExpression settings = phResistor?.Expression as ArrayExpression;
			if ( phResistor == null || settings == null )
			{
				return Location.NO_LOCATION;
			}

			foreach ( var each in settings.Expressions )
			{
				// Get Pin name at assignment
				var pinToken = each.Children.OfType<PinToken>().FirstOrDefault();
				// Pins are matched by port and feet, not by object identity, so a PinToken and a
				// PinName for the same physical pin compare equal.
				if ( pinToken != null && pinToken.Port == pin.Port && pinToken.Feet == pin.Feet )
				{
					return pinToken.Location;
				}
			}

			return Location.NO_LOCATION;
		}

		public static ITextLocation FindPinLocationOfMatrixStatement( NY9TIoSetting setting, PinName pin )
		{
			ExpressionAssignStatement matrixAssignment = setting.GetStatementNodes( NY9TIoStatementType.IO_MATRIX ) as ExpressionAssignStatement;
			if ( matrixAssignment == null )
			{
				return Location.NO_LOCATION;
			}

			BinaryOperatorExpression setting2D = matrixAssignment.Children.OfType<BinaryOperatorExpression>().FirstOrDefault();
			if ( setting2D == null )
			{
				return Location.NO_LOCATION;
			}

			// Flattens the binary operator's array operands into one sequence of primitives;
			// operands that are not arrays, and array items that are not primitives, are skipped.
			var allPrims = setting2D.Expressions.OfType<ArrayExpression>().SelectMany( o => o.Expressions.OfType<PrimitiveExpression>() );
			foreach ( var matrixSetting in allPrims )
			{
				// Get Pin name
				if ( matrixSetting.InnerToken is PinToken )
				{
					var pinToken = matrixSetting.InnerToken as PinToken;
					if ( pinToken.Port == pin.Port && pinToken.Feet == pin.Feet )
					{
						return pinToken.Location;
					}
				}
			}

			return Location.NO_LOCATION;
		}

		public static ITextLocation FindReservedIdLocationOfPinStatement( NY9TIoSetting ioSetting, PinName pin, ReservedWordId reservedId )
		{
			var node = ioSetting.GetStatementNodes( NY9TIoStatementTypeUtil.GetIoStatementType( pin ) ) as INode;
			if ( node == null || node == Location.NO_LOCATION )
			{
				return Location.NO_LOCATION;
			}

			// Get IoStatement pin setting (array) not pin setting value
			var arrNode = node.Children.OfType<ArrayExpression>().FirstOrDefault();
			if ( arrNode == null )
			{
				return Location.NO_LOCATION;
			}
			// Only reserved words that are primitive children of binary operators inside the array
			// are searched, and the first one with the given id wins, so a repeated word reports
			// its first occurrence.
			foreach ( var setting in arrNode.Expressions.OfType<BinaryOperatorExpression>().SelectMany( o => o.Children.OfType<PrimitiveExpression>() ) )
			{
				var t = setting.InnerToken as ReservedWordToken;
				if ( t?.Id == reservedId )
				{
					return t.Location;
				}
			}

			return Location.NO_LOCATION;
		}
	}
}
