/*
 * Declares a collection of elements that supports adding an element and testing membership.
 */
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface IValidateElementService
	{
		void Add(QCodeElement element);
		bool Contains(QCodeElement element);
	}
}
