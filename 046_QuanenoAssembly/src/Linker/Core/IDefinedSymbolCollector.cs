/*
 * Name filter deciding which defined symbols are collected.
 */
namespace Quaneno.Assembly.Linker.Core
{
    internal interface IDefinedSymbolCollector
    {
        /// <returns>true for collecting</returns>
        bool IsMySymbol(string name);
    }
}
