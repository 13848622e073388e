/*
 * Manages three kinds of path: QCodePath for FG, QCodeBgPath1 for BG1 and QCodeBgPath2 for BG2.
 * Each kind has its own Add overload, its own enumeration and its own Contains test, and
 * ContainsBgPath covers the background kinds. Only the FG kind has a lookup by name here.
 * AddRefCount takes a name and a service provider.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;

namespace Quaneno.QCode.Compiler.VALRATRA.Services
{
    internal interface IPathService
    {
        void AddRefCount(string name, System.IServiceProvider provider);
        bool ContainsBg1Path(string name);
        bool ContainsBg2Path(string name);
        bool ContainsBgPath(string name);
        bool ContainsFgPath(string name);
        QCodePath GetFgPath(string name);
        IEnumerable<QCodePath> Paths { get; }
        IEnumerable<QCodeBgPath1> Bg1Paths { get; }
        IEnumerable<QCodeBgPath2> Bg2Paths { get; }
        void Add(QCodePath path);
        void Add(QCodeBgPath1 bg1);
        void Add(QCodeBgPath2 bg2);
    }

}
