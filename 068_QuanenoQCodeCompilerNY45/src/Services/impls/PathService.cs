/*
 * Answers questions about the program's named paths, which are kept in three tables: foreground
 * Paths and the Bg1 and Bg2 background tables. Name lookups go to one table, while AddRefCount
 * searches all three and then the subroutine table. Enumeration joins the three path tables into
 * one IQCodePath sequence, foreground first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY45.Services.impls
{
    using Quaneno.QCode.Compiler.NY45.Model;
    using Quaneno.QCode.Compiler.NY45.Model.Paths;

    class PathService : IPathService, IEnumerable<IQCodePath>, IEnumerable
    {
        private QCodeProgramOld prog;

        /// <summary>
        /// Each table holds key/value pairs, so these properties project to the values; the Select
        /// is deferred and reads the table only when enumerated.
        /// </summary>
        public IEnumerable<QCodePath> Paths
        {
            get { return this.prog.Paths.Select(o => o.Value); }
        }

        public IEnumerable<QCodeBgPath> Bg1Paths
        {
            get { return this.prog.Bg1PathsImpl.Select(o => o.Value); }
        }

        public IEnumerable<QCodeBgPath> Bg2Paths
        {
            get { return this.prog.Bg2PathsImpl.Select(o => o.Value); }
        }

        public PathService(QCodeProgramOld prog)
        {
            this.prog = prog;
        }

        #region IPathService Members

        /// <summary>
        /// Tables are tried in fixed order (foreground, Bg1, Bg2, subroutines) and only the first
        /// match is counted: a name present in both Paths and Bg1PathsImpl bumps only the
        /// foreground path. A name found in no table is ignored without error.
        /// </summary>
        public void AddRefCount(string name, IServiceProvider provider)
        {
            QCodePath path;
            if (this.prog.Paths.TryGetValue(name, out path))
            {
                path.AddRefCount(provider);
                return;
            }

            Model.Paths.QCodeBgPath1 bg1;
            if (this.prog.Bg1PathsImpl.TryGetValue(name, out bg1))
            {
                bg1.AddRefCount(provider);
                return;
            }

            Model.Paths.QCodeBgPath2 bg2;
            if (this.prog.Bg2PathsImpl.TryGetValue(name, out bg2))
            {
                bg2.AddRefCount(provider);
                return;
            }

            QCodeSubroutine sub;
            if (this.prog.Subroutines.TryGetValue(name, out sub))
            {
                sub.AddRefCount(provider);
                return;
            }
        }

        public bool ContainsBg1Path(string name)
        {
            return this.prog.Bg1PathsImpl.ContainsKey(name);
        }

        public bool ContainsBg2Path(string name)
        {
            return this.prog.Bg2PathsImpl.ContainsKey(name);
        }

        /// <summary>
        /// True when the name is in either background table, without saying which one.
        /// </summary>
        public bool ContainsBgPath(string name)
        {
            return this.prog.Bg1PathsImpl.ContainsKey(name) || this.prog.Bg2PathsImpl.ContainsKey(name);
        }

        public bool ContainsFgPath(string name)
        {
            return this.prog.Paths.ContainsKey(name);
        }

        public QCodeBgPath GetBg1Path(string name)
        {
            return this.prog.Bg1PathsImpl[name];
        }

        public QCodeBgPath GetBg2Path(string name)
        {
            return this.prog.Bg2PathsImpl[name];
        }

        public QCodePath GetFgPath(string name)
        {
            return this.prog.Paths[name];
        }

        #endregion

        #region IEnumerable<IQCodePath> Members

        public IEnumerator<IQCodePath> GetEnumerator()
        {
            // Cast<IQCodePath> gives the first sequence the interface type so that the background
            // sequences can be concatenated onto it; subroutines are not included.
            return this.prog.Paths.Select(o => o.Value).Cast<IQCodePath>().Concat(
                this.prog.Bg1PathsImpl.Select(o => o.Value)).Concat(
                this.prog.Bg2PathsImpl.Select(o => o.Value)).GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic form builds the same deferred sequence, in the same order.
            return this.prog.Paths.Select(o => o.Value).Cast<IQCodePath>().Concat(
                this.prog.Bg1PathsImpl.Select(o => o.Value)).Concat(
                this.prog.Bg2PathsImpl.Select(o => o.Value)).GetEnumerator();
        }

        #endregion
    }
}
