/*
 * Chooses the relocation validation rules for the link's chip family and caches them on the
 * context, so later calls with the same context return the same object.
 */
using Quaneno.Assembly.Linker.Core;
using Quaneno.Assembly.Linker.Core.Relocs.Validator;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker
{
	internal class RelocValidatorFactory
	{
		public static ValidateRule Create(LinkContext context)
		{
			// With no context or no body, a fresh NullValidateRule is returned on every call and
			// nothing is cached.
			if (context == null || context.IcBody == null)
			{
				return new NullValidateRule(context);
			}

			if (context.ValidateRule == null)
			{
				context.ValidateRule = CreateValidateInstance(context);
			}

			return context.ValidateRule;
		}

		private static ValidateRule CreateValidateInstance(LinkContext context)
		{
			ChipFamily icFamily = context.IcBody.Family;

			switch (icFamily)
			{
				// TELTENIX, like any family not listed, falls to the default case and gets no
				// checks.
				case ChipFamily.NY4:
				case ChipFamily.NY5:
				case ChipFamily.IxbeZo:
				case ChipFamily.IxbeZo_port:
				case ChipFamily.NY6:
					return new JumpToIllegalAddressRule(context);

				case ChipFamily.VALRATRA:
					return CreateRulesForVALRATRA();

				case ChipFamily.NY8:
				case ChipFamily.NY8N:
					return CreateRulesForNY8();

				case ChipFamily.NY9T:
				case ChipFamily.NY9U_A:
				case ChipFamily.NY9U_B:
					return new JumpToIllegalAddressRule(context);

				default:
					return new NullValidateRule(context);
			}

			ValidateRule CreateRulesForVALRATRA()
			{
				return new JumpToIllegalAddressRule(context);
			}

			ValidateRule CreateRulesForNY8()
			{
				// NY8 and NY8N link seven NY8 rules with SetNext, and the method returns whatever
				// the last SetNext call returns.
				return new NY8IntfBitOperateRule(context).
				SetNext(new NY8BcrTmrhRule(context)).
				SetNext(new NY8LvrDisableRule(context)).
				SetNext(new NY8SfunrRule(context)).
				SetNext(new NY8OsccalRule(context)).
				SetNext(new NY8_10bitTimerRule(context)).
				SetNext(new NY8EepromTimeoutRule(context));
			}
		}
	}
}
