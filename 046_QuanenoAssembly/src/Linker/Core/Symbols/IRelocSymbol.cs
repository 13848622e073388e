/*
 * Symbol that also carries a settable integer offset beyond the ISymbol members.
 */
namespace Quaneno.Assembly.Linker.Core.Symbols
{
  interface IRelocSymbol : ISymbol
  {
    int Offset { get; set; }
  }
}
