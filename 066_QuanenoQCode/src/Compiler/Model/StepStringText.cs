
namespace Quaneno.QCode.Compiler.Model
{
}
