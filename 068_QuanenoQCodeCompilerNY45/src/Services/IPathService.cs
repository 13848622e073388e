/*
 * Path registry that enumerates IQCodePath items. It offers Contains, Get and list members for Fg,
 * Bg1 and Bg2 paths, a ContainsBgPath test, and AddRefCount to count uses by name through
 * services.
 */
using System.Collections.Generic;

using Quaneno.QCode.Compiler.NY45.Model.Paths;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.NY45.Services
{
    interface IPathService : IEnumerable<IQCodePath>
    {
        void AddRefCount(string name, System.IServiceProvider provider);

        bool ContainsBg1Path(string name);
        bool ContainsBg2Path(string name);
        bool ContainsBgPath(string name);
        bool ContainsFgPath(string name);

        QCodeBgPath GetBg1Path(string name);
        QCodeBgPath GetBg2Path(string name);
        QCodePath GetFgPath(string name);

        IEnumerable<QCodePath> Paths { get; }
        IEnumerable<QCodeBgPath> Bg1Paths { get; }
        IEnumerable<QCodeBgPath> Bg2Paths { get; }
    }
}
