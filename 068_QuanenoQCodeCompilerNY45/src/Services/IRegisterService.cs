/*
 * Declares a lookup that resolves a register from its name.
 */
namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface IRegisterService
	{
		Register GetRegisterByName(string name);
	}
}
