/*
 * Looks up an ELF symbol entry by its integer index.
 */
using Quaneno.ElfFormat.Core;

namespace Quaneno.Assembly.Service
{
  internal interface IElfFileService
  {
    SymbolEntry GetSymbolByIndex(int index);
  }
}
