/*
 * Registers and looks up the program's foreground paths and its two sets of background paths, all
 * held in dictionaries on the QCodeProgram passed in. It also counts how often named paths,
 * subroutines and sentences are referenced. AddRefCount resolves a name to one entry and raises
 * that entry's count. Only the first reference walks the entry's steps, and each step works out
 * its own references through the given provider. The Add methods key entries by lowercased name,
 * while the lookups here pass names unchanged.
 */
namespace Quaneno.QCode.Compiler.VALRATRA.Services.impls
{
    using Quaneno.QCode.Compiler.VALRATRA.Model;
    using Quaneno.QCode.Compiler.VALRATRA.Model.Paths;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    class PathService : IPathService
    {
        /// <summary>
        /// Add writes into this program object, so any other service holding the same object sees
        /// the new entries.
        /// </summary>
        private QCodeProgram prog;
        public PathService(QCodeProgram prog)
        {
            this.prog = prog; 
        }

        /// <summary>
        /// Tables are searched in a fixed order and the first match wins, so a name present in both
        /// Paths and Subroutines counts only the foreground path. A name found in none of them is
        /// ignored without error.
        /// </summary>
        public void AddRefCount(string name, IServiceProvider provider)
        {
            QCodePath path;
            if (prog.Paths.TryGetValue(name, out path))
            {
                AddPathRefCount(provider, path);
                return;
            }

            QCodeBgPath1 path1;
            if (prog.Bg1Paths.TryGetValue(name, out path1))
            {
                AddBgPathRefCount(provider, path1);
                return;
            }

            QCodeBgPath2 path2;
            if (prog.Bg2Paths.TryGetValue(name, out path2))
            {
                AddBgPathRefCount(provider, path2);
                return;
            }

            QCodeSubroutine subr;
            if (prog.Subroutines.TryGetValue(name, out subr))
            {
                AddPathRefCount(provider, subr);
                return;
            }

            QCodeSentence sentence;
            if (prog.Sentences.TryGetValue(name, out sentence))
            {
                AddPathRefCount(provider, sentence);
                return;
            }
        }

        /// <summary>
        /// Returning once the count passes 1 means the steps are walked only on the first
        /// reference. For example, a path referenced three times ends with RefCount 3 but has its
        /// steps visited once.
        /// </summary>
        public void AddBgPathRefCount(IServiceProvider provider, QCodeBgPath path)
        {
            path.RefCount++;
            if (path.RefCount > 1)
                return;

            for (int i = 0; i < path.StepsImpl.Count; i++)
                path.StepsImpl[i].calcRefCount(provider);
        }
        public bool ContainsBg1Path(string name)
        {
            return prog.Bg1Paths.ContainsKey(name);
        }

        public bool ContainsBg2Path(string name)
        {
            return prog.Bg2Paths.ContainsKey(name);
        }

        public bool ContainsBgPath(string name)
        {
            return prog.Bg1Paths.ContainsKey(name) || prog.Bg2Paths.ContainsKey(name);
        }

        public bool ContainsFgPath(string name)
        {
            return prog.Paths.ContainsKey(name);
        }

        /// <summary>
        /// Indexes the dictionary directly, so a missing name throws instead of returning null;
        /// call ContainsFgPath first.
        /// </summary>
        public QCodePath GetFgPath(string name)
        {
            return prog.Paths[name];
        }

        /// <summary>
        /// Follows the same first-reference rule as AddBgPathRefCount, for foreground paths and for
        /// the subroutines and sentences passed in as QCodePath.
        /// </summary>
        private void AddPathRefCount(IServiceProvider provider, QCodePath path)
        {
            path.RefCount++;
            if (path.RefCount > 1) 
                return;

            for (int i = 0; i < path.StepsImpl.Count; i++)
                path.StepsImpl[i].calcRefCount(provider);
        }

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
        /// Keys by lowercased name and replaces any entry already under that key.
        /// </summary>
        public void Add(QCodePath path)
        {
            prog.Paths[path.Name.ToLower()] = path;
        }

        public void Add(QCodeBgPath1 bg1)
        {
            prog.Bg1Paths[bg1.Name.ToLower()] = bg1;
        }

        public void Add(QCodeBgPath2 bg2)
        {
            prog.Bg2Paths[bg2.Name.ToLower()] = bg2;
        }

    }
}
