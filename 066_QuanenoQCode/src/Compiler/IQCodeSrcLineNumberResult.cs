using Quaneno.Core;
namespace Quaneno.QCode.Compiler
{
}
