/*
 * Records code spans per section with their ROM width and decides whether a jump to an address
 * expression is allowed, while Clear resets the recorded spans.
 */
using Quaneno.Assembly.Asm.BinFile;
using System;

namespace Quaneno.Assembly.Service
{
  interface ICodeSpanService
  {
    void AddCodeSpan(int section_index, int offset, int size, WordLength rom_width );
    bool IsAllowJmp(IServiceProvider provider, int current_section_index, ElfFormat.IExpr addr_expr, WordLength rom_width);
    void Clear();
  }
}
