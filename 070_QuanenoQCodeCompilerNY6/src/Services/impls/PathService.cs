/*
 * Registers and looks up named paths in three tables held on the shared QCodeProgram: foreground,
 * BG1 and BG2. Exists, Get and TryGetThreadType lower-case and trim the name before using it as a
 * key. The Add overloads lower-case the name but do not trim it. The enumerable properties are
 * deferred Select queries, so they show the tables as they stand when enumerated.
 */
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Paths;
using Quaneno.QCode.Compiler.NY6.Services;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY6.Services.impls
{
    internal class PathService : IPathService
    {
        QCodeProgram prog;
        public PathService(QCodeProgram prog)
        {
            this.prog = prog;
        }

        /// <summary>
        /// A type outside FG, BG1 and BG2, such as UNKNOWN, returns false rather than throwing. A
        /// null name fails at ToLower.
        /// </summary>
        public bool Exists(string pathName, ThreadType type = ThreadType.FG)
        {
            switch (type)
            {
                case ThreadType.FG:
                    return this.prog.Paths.ContainsKey(pathName.ToLower().Trim());
                case ThreadType.BG1:
                    return this.prog.Bg1Paths.ContainsKey(pathName.ToLower().Trim());
                case ThreadType.BG2:
                    return this.prog.Bg2Paths.ContainsKey(pathName.ToLower().Trim());
                default:
                    return false;
            }
        }

        /// <summary>
        /// Calling Exists first means a missing name returns null instead of going to the indexer.
        /// A type that Exists rejects also falls through to null.
        /// </summary>
        public IQCodePath Get(string pathName, ThreadType type = ThreadType.FG)
        {
            if (Exists(pathName, type))
            {
                switch (type)
                {
                    case ThreadType.FG:
                        return this.prog.Paths[pathName.ToLower().Trim()];
                    case ThreadType.BG1:
                        return this.prog.Bg1Paths[pathName.ToLower().Trim()];
                    case ThreadType.BG2:
                        return this.prog.Bg2Paths[pathName.ToLower().Trim()];
                }
            }
            return null;
        }

        /// <summary>
        /// As in Exists, the name is lower-cased and trimmed before lookup, so a
        /// mixed-case name finds its path. Foreground is searched first, then BG1, then BG2,
        /// and the first table holding the name decides the type.
        /// </summary>
        public bool TryGetThreadType(string pathName, out ThreadType type)
        {
            pathName = pathName.ToLower().Trim();
            if (this.prog.Paths.ContainsKey(pathName))
            {
                type = ThreadType.FG;
                return true;
            }

            if (this.prog.Bg1Paths.ContainsKey(pathName))
            {
                type = ThreadType.BG1;
                return true;
            }

            if (this.prog.Bg2Paths.ContainsKey(pathName))
            {
                type = ThreadType.BG2;
                return true;
            }
            type = ThreadType.UNKNOWN;
            return false;
        }


        /// <summary>
        /// The query is not copied, so a path added later shows up the next time this sequence is
        /// enumerated.
        /// </summary>
        public IEnumerable<QCodePath> Paths
        {
            get { return prog.Paths.Select(o => o.Value); }
        }

        public IEnumerable<QCodeBgPath1> Bg1Paths
        {
            get { return prog.Bg1Paths.Select(o => o.Value); }
        }

        public IEnumerable<QCodeBgPath2> Bg2Paths
        {
            get { return prog.Bg2Paths.Select(o => o.Value); }
        }

        /// <summary>
        /// The same name may be added to each of the three tables, since they are separate. In that
        /// case TryGetThreadType reports the first table in FG, BG1, BG2 order.
        /// </summary>
        public void Add(QCodePath path)
        {
            this.prog.Paths.Add(path.Name.ToLower(), path);
        }

        public void Add(QCodeBgPath1 path)
        {
            this.prog.Bg1Paths.Add(path.Name.ToLower(), path);
        }

        public void Add(QCodeBgPath2 path)
        {
            this.prog.Bg2Paths.Add(path.Name.ToLower(), path);
        }
    }
}
