/*
 * Builds parameter check rules for NY9T, where operand types are NY9TSymbolType rather than the
 * shared SymbolType. OfNY9TType creates a type rule and, when chained, either adds it to a
 * preceding OR rule or links it as the previous rule's Next, setting the back link in both cases.
 * The SymbolType overloads always throw, while the thread and channel rules pass straight through
 * to the shared ParameterRules.
 */
using Quaneno.QCode.Compiler.Validators;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.Util;
using System;

namespace Quaneno.QCode.Compiler.NY9T.Validators
{
	internal static class NY9TParameterRules
	{
		public static IParameterCheckRule OfNY9TType(params NY9TSymbolType[] types)
		{
			return new NY9TParameterTypeCheckRule(types);
		}

		public static IParameterCheckRule OfNY9TType(this IParameterCheckRule prev, params NY9TSymbolType[] types)
		{
			var r = new NY9TParameterTypeCheckRule(types);
			// After an OR rule, the new rule becomes one more alternative instead of the next
			// link, so Next is set only in the other case.
			if (prev is ParameterOrCheckRule)
			{
				(prev as ParameterOrCheckRule).Add(r);
				r.Prev = prev;
			}
			else
			{
				prev.Next = r;
				r.Prev = prev;
			}

			return r;
		}

		public static IParameterCheckRule OfType(params SymbolType[] types)
		{
			throw new ApplicationException("not supported in NY9T");
		}

		public static IParameterCheckRule OfType(this IParameterCheckRule prev, params SymbolType[] types)
		{
			throw new ApplicationException("not supported in NY9T");
		}

		public static IParameterCheckRule IsThread()
		{
			return ParameterRules.IsThread();
		}

		public static IParameterCheckRule IsChannel(IEnumerable<int> availableChannels, string message = "")
		{
			return ParameterRules.IsChannel(availableChannels, message);
		}
	}

	internal class NY9TParameterTypeCheckRule : AbstractParameterCheckRule
	{
		public NY9TParameterTypeCheckRule(IEnumerable<NY9TSymbolType> types)
		{
			this.types.AddRange(types);
		}

		private List<NY9TSymbolType> types = new List<NY9TSymbolType>();

		/// <summary>
		/// Only NY9TOperand parameters are checked, and other operands pass. Each operand whose
		/// type is missing from the list gets its own error, naming the allowed types joined by " |
		/// ".
		/// </summary>
		public override IParameterCheckResult Check(params Operand[] parameters)
		{
			var res = new ParameterCheckResult();
			if (parameters.OfType<NY9TOperand>().Any(o => !types.Contains(o.NY9TType)))
			{
				foreach (var e in parameters.OfType<NY9TOperand>())
				{
					if (!types.Contains(e.NY9TType))
					{
						res.Add(new CheckErrorItem
						{
							Location = e.Location,
							ErrorCode = QCodeErrorId.DifferentTypeArgumentError,
						}.AddParameter(string.Join(" | ", types.Select(o => o.QcText()))));
					}
				}
			}

			return res;
		}
		
        public override string ToString()
        {
            return string.Join(" | ", types.Select(o => o.QcText()));
        }
    }
}
