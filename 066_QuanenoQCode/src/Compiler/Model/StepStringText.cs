using Quaneno.QCode.Compiler.Misc;

namespace Quaneno.QCode.Compiler.Model
{
}
