/*
 * Public view of the link map: modules, segments, symbols and errors, each returned as a list.
 */
namespace Quaneno.Assembly.Linker
{
    using Quaneno.Assembly.Linker.MemMap;
    using System.Collections.Generic;
    public interface IMapResult
    {
        List<IModule> GetModules();

        List<MapSegment> GetSegments();

        List<MapSymbol> GetSymbols();

        List<LinkerMessage> GetErrors();
    }
}
