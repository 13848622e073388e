/*
 * Declares name-keyed lookup of foreground paths and of two groups of background paths, reference
 * counting that takes a service provider, and enumeration of each path group.
 */
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using System;
using System.Collections.Generic;


namespace Quaneno.QCode.Compiler.NY9T.Services
{
    /// <summary>
    /// service for organzining path info.
    /// </summary>
    interface IPathService
    {
        void AddRefCount(string name,IServiceProvider provider);

        bool ContainsBg1Path(string name);

        bool ContainsBg2Path(string name);

        /// <summary>
        /// A combined background query, separate from the Bg1 and Bg2 checks, with no matching
        /// getter.
        /// </summary>
        bool ContainsBgPath(string name);

        bool ContainsFgPath(string name);

        NY9TQCodePath  GetFgPath(string name);

        /// <summary>
        /// Both background getters return NY9TQCodeBgPath, while the collections below are typed
        /// NY9TQCodeBgPath1 and NY9TQCodeBgPath2.
        /// </summary>
        NY9TQCodeBgPath GetBg1Path(string name);

        NY9TQCodeBgPath GetBg2Path(string name);



        IEnumerable<NY9TQCodePath> Paths { get; }

        IEnumerable<NY9TQCodeBgPath1> Bg1Paths { get; }

        IEnumerable<NY9TQCodeBgPath2> Bg2Paths { get; }
    }
}
