using Quaneno.Assembly.Chips;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.NY45.Instructions;
using Quaneno.Assembly.Asm.Messages;
using Quaneno.Assembly.Asm.NY45.States;
using Quaneno.Core;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Asm.NY45
{
}
