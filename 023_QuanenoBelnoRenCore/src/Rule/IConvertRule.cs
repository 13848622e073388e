/*
 * Declares a rule taking an Instruction and returning a bool.
 */
namespace Quaneno.BelnoRen.Core.Rule{
	//
	//Api
	//
	internal interface IConvertRule
	{
		bool Excuse(Instruction instruction);
	}
}
