/*
 * Exposes the foreground, background 1 and background 2 path tables of one QCodeProgram, and
 * counts references to them. AddRefCount resolves a name by checking foreground paths, background
 * 1, background 2, subroutines and sentences in that order; the first table holding the name wins
 * and that item's RefCount goes up. Only the first count of an item walks its steps, asking each
 * step to count what it refers to, so the counts spread through the program once per referenced
 * item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;

namespace Quaneno.QCode.Compiler.NY9T.Services.impls
{
    class PathService : IPathService
    {
        /// <summary>
        /// Program model shared with the other services; every lookup reads its dictionaries
        /// directly.
        /// </summary>
        private QCodeProgram prog;

        public PathService(QCodeProgram prog)
	    {
            this.prog = prog;
	    }

        /// <summary>
        /// Lazy projection of the dictionary values, so enumerating it later also sees paths added
        /// after the property was read.
        /// </summary>
        public IEnumerable<NY9TQCodePath> Paths
        {
            get { return this.prog.Paths.Select(o => o.Value); }
        }

        public IEnumerable<NY9TQCodeBgPath1> Bg1Paths
        {
            get { return this.prog.Bg1Paths.Select(o => o.Value); }
        }

        public IEnumerable<NY9TQCodeBgPath2> Bg2Paths
        {
            get { return this.prog.Bg2Paths.Select(o => o.Value); }
        }

        /// <summary>
        /// Steps are visited only when RefCount reaches 1. A path referenced three times ends with
        /// count 3, but its steps were counted once, and a re-entrant call for the same path
        /// returns early.
        /// </summary>
        public void AddBgPathRefCount(IServiceProvider provider, NY9TQCodeBgPath path)
        {
            path.RefCount++;
            if (path.RefCount > 1)//若之前已经执行过该语句，则不需要重复执行
            {
                return;
            }

            for (int i = 0; i < path.Steps.Count; i++)
            {
                path.Steps[i].calcRefCount(provider);
            }
        }

        /// <summary>
        /// A name found in none of the five tables is ignored without error. A name present in two
        /// tables is counted only in the first one checked.
        /// </summary>
        public void AddRefCount(string name, IServiceProvider provider)
        {
            NY9TQCodePath path;

            if (this.prog.Paths.TryGetValue(name, out path))
            {
                this.AddPathRefCount(provider, path);
                return;
            }

            NY9TQCodeBgPath1 bg1;

            if (this.prog.Bg1Paths.TryGetValue(name, out bg1))
            {
                this.AddBgPathRefCount(provider, bg1);
                return;
            }

            NY9TQCodeBgPath2 bg2;

            if (this.prog.Bg2Paths.TryGetValue(name, out bg2))
            {
                this.AddBgPathRefCount(provider, bg2);
                return;
            }

            QCodeSubroutine subr;

            // Subroutines and sentences go through the foreground-path routine, so they follow its
            // first-reference rule.
            if (this.prog.Subroutines.TryGetValue(name, out subr))
            {
                this.AddPathRefCount(provider, subr);
                return;
            }

            QCodeSentence sent;

            if (this.prog.Sentences.TryGetValue(name, out sent))
            {
                this.AddPathRefCount(provider, sent);
                return;
            }
        }

        public bool ContainsBg1Path(string name)
        {
            return this.prog.Bg1Paths.ContainsKey(name);
        }

        public bool ContainsBg2Path(string name)
        {
            return this.prog.Bg2Paths.ContainsKey(name);
        }

        public bool ContainsBgPath(string name)
        {
            return this.prog.Bg1Paths.ContainsKey(name)
                || this.prog.Bg2Paths.ContainsKey(name);
        }

        public bool ContainsFgPath(string name)
        {
            return this.prog.Paths.ContainsKey(name);
        }

        /// <summary>
        /// Uses the dictionary indexer, so an absent name throws KeyNotFoundException and
        /// ContainsBg1Path should be checked first; GetBg2Path and GetFgPath behave the same way.
        /// </summary>
        public NY9TQCodeBgPath GetBg1Path(string name)
        {
            return this.prog.Bg1Paths[name];
        }

        public NY9TQCodeBgPath GetBg2Path(string name)
        {
            return this.prog.Bg2Paths[name];
        }

        public NY9TQCodePath GetFgPath(string name)
        {
            return this.prog.Paths[name];
        }

        private void AddPathRefCount(IServiceProvider provider, NY9TQCodePath path)
        {
            path.RefCount++;
            if (path.RefCount > 1)//若之前已经执行过该语句，则不需要重复执行
            {
                return;
            }

            for (int i = 0; i < path.Steps.Count; i++)
            {
                path.Steps[i].calcRefCount(provider);
            }
        }
    }
}
