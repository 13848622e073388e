/*
 * Stores three kinds of path, QCodePath, QCodeBgPath1 and QCodeBgPath2, each with its own Add and
 * list. A path is found by name and thread type.
 */
using Quaneno.QCode.Compiler.IxbeZo.Model.Paths;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.IxbeZo.Services
{
    internal interface IPathService
    {
        /// <summary>
        /// When no thread type is given, the name is checked against the FG thread.
        /// </summary>
        bool Exists(string pathName, ThreadType type = ThreadType.FG);
        bool TryGetThreadType(string pathName, out ThreadType type);
        IQCodePath Get(string pathName, ThreadType type);

        void Add(QCodePath path);
        void Add(QCodeBgPath1 path);
        void Add(QCodeBgPath2 path);

        IEnumerable<QCodePath> Paths { get; }
        IEnumerable<QCodeBgPath1> Bg1Paths { get; }
        IEnumerable<QCodeBgPath2> Bg2Paths { get; }
    }
}
