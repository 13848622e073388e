using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly;
using System.Reflection;
using Quaneno.Core;
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Assembly.Asm.Messages;
using Quaneno.Assembly.Asm.TELTENIX.Instructions;



namespace Quaneno.Assembly.Asm.TELTENIX.Parse
{
}
