using Quaneno.Core;
using Quaneno.Assembly.Chips;
using System.Resources;
using Quaneno.Assembly.Asm.Parser;
using Quaneno.Assembly.Asm.Messages;
using Quaneno.ElfFormat;

namespace Quaneno.Assembly.Asm.NY45.Instructions
{
}
