using Quaneno.Core;
using Quaneno.Core.Utilities.Annotation;
using Quaneno.QCode.Compiler.Misc;
namespace Quaneno.QCode.Compiler
{
}
