/*
 * Exposes the inherited Location through an explicit IQCodeElement implementation.
 */
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY9T.Model.Paths
{
	internal class NY9TQCodeAsm : QCodeAsm, IQCodeElement {
		Quaneno.Core.ITextLocation IQCodeElement.Location => Location;
	}
}
