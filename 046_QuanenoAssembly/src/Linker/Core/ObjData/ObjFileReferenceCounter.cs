/*
 * Adapts one object file to the section-level counter interface. Global references go straight to
 * the shared global counter, which offers the name to every file. Local references go back into
 * this file only, through its AddRefSymbol.
 */
using Quaneno.Assembly.Linker.Core.Sections;
using Quaneno.Assembly.Linker.Core.Symbols;

namespace Quaneno.Assembly.Linker.Core.ObjData
{
    /// <summary>
    /// オブジェクトファイルのリンカレベルでの参照カウント
    /// <para>セクションの参照/未参照の判定に用いられる</para>
    /// <para>参照カウントに参照したシンボルの情報を加えていく</para>
    /// <para>シンボルの参照は局所シンボルと大域シンボルで意味が異なるため、別になっている</para>
    /// </summary>
    internal class ObjFileReferenceCounter : IReferenceCounter
    {
        private readonly ObjFile _file;
        private readonly IGlobalReferenceCounter _globalCounter;

        public ObjFileReferenceCounter(ObjFile file, IGlobalReferenceCounter globalCounter)
        {
            _file = file;
            _globalCounter = globalCounter;
        }

        public void RefGlobalSymbol(string symName)
        {
            _globalCounter.RefSymbol(symName);
        }

        public void RefLocalSymbol(string symName)
        {
            _file.AddRefSymbol(symName, _globalCounter);
        }
    }
}
