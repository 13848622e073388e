/*
 * A registry of paths for the FG, BG1 and BG2 threads. Each thread has its own Add overload and
 * its own enumeration property.
 */
using System.Collections.Generic;
using Quaneno.QCode.Compiler.NY6.Model.Paths;

namespace Quaneno.QCode.Compiler.NY6.Services {
    interface IPathService {
        /// <summary>
        /// Exists checks the FG thread when no ThreadType is given, while Get always needs one.
        /// TryGetThreadType finds which thread a path name belongs to.
        /// </summary>
        bool Exists(string pathName, ThreadType type=ThreadType.FG);
        bool TryGetThreadType(string pathName, out ThreadType type);
        IQCodePath Get(string pathName, ThreadType type);
        IEnumerable<QCodePath> Paths { get; }
        IEnumerable<QCodeBgPath1> Bg1Paths { get; }
        IEnumerable<QCodeBgPath2> Bg2Paths { get; }
        void Add(QCodePath path);
        void Add(QCodeBgPath1 path);
        void Add(QCodeBgPath2 path);
    }
}
