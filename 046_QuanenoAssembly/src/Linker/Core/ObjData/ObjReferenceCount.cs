/*
 * Drives reference counting over all object files of a link. StartReferenceCount asks each file to
 * report the unknown symbols that its referenced sections use. Each global reference passed to
 * RefSymbol is remembered in ReferencedSymbolSet and offered to every file, which may in turn
 * report further references. The explicit segment list should be set before counting starts,
 * because files consult it to treat named sections as referenced.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.ObjData
{
    // リンカの参照カウント
    //
    // セクションの参照／非参照の判定
    //
    // 参照カウントは参照したシンボルの情報を元に行う
    //     シンボルは大域シンボルと局所シンボルで参照カウントの方法が異なる
    //
    // 大域シンボルは見えているファイル内全てに対して参照カウントを行う
    //     1．初期状態ではリンカから大域済み解決参照が行われる
    //     2．新たに大域シンボルの参照が行われたら、そのシンボルが「参照している」と判定されたファイルに対して参照カウントを行う
    //     3．2．が行われる判定が行われなかった場合は終了する
    //
    // 局所シンボルは局所シンボルが未解決状態となっているファイルに対してのみ参照カウントを行う
    //     1．リンカから大域未解決参照が行われる
    //     2．参照対象の局所シンボルの参照カウントを試みる
    internal class ObjReferenceCount : IGlobalReferenceCounter
    {
        private readonly IList<IObjFile> _objs;
        public readonly HashSet<string> ReferencedSymbolSet = new HashSet<string>();
        private HashSet<string> _expliSet = new HashSet<string>();

        public ObjReferenceCount(IList<IObjFile> objs)
        {
            _objs = objs;
        }

        public bool IsExplicitSegment(string name)
        {
            if( _expliSet.Contains(name) )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The name is offered to every file again even if it was seen before.
        /// </summary>
        public void RefSymbol(string symName)
        {
            ReferencedSymbolSet.Add(symName);

            foreach (var obj in _objs)
            {
                obj.AddRefSymbol(symName, this);
            }
        }
        public void SetExplicitSegmentList(IList<string> explicitList)
        {
            foreach (var item in explicitList)
            {
                _expliSet.Add(item);
            }
        }

        public void StartReferenceCount()
        {
            foreach (var t in _objs)
            {
                t.ReferenceUnknownSymbol(this);
            }
        }
    }
}
