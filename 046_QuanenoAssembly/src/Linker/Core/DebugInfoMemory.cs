/*
 * Describes a zero-sized link-script memory for one debug section, so that sections of that name
 * can be laid out like any other script memory. DebugInfoMemory sets every IScriptMemory property
 * in its constructor and exposes one nested segment that has the same name. That segment's Define
 * is false, so the linker places each matching object section in a segment of its own rather than
 * merging them into one.
 */
using System;
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Assembly.Linker.Core
{
    class DebugInfoMemory : IScriptMemory
    {
        /// <summary>
        /// The only segment of this memory, created once in the constructor and returned by every
        /// GetSegmentList call.
        /// </summary>
        private readonly IScriptSegment _segment;

        public DebugInfoMemory(string name)
        {
            Name = name;
            Define = true;
            File = String.Empty;
            Fill = false;
            FillVal = 0;
            PageSize = 0;
            Size = 0;
            Start = 0;
            Type = ScriptMemType.None;
            _segment = new ScriptSegment(name);
            this.Output = true;
        }

        #region IScriptMemory Members

        public bool Define { get; private set; }

        public string File { get; private set; }

        public bool Fill { get; private set; }

        public int FillVal { get; private set; }

        public string Name { get; private set; }

        public bool Omission { get; private set; }

        public bool Output { get; private set; }
        public int PageSize { get; private set; }

        public int Size { get; private set; }

        public int Start { get; private set; }

        public ScriptMemType Type { get; private set; }

        #endregion

        #region IScriptMemory Members


        /// <summary>
        /// A new one-element array is built on each call, so callers can change it without
        /// affecting the memory; its element is always the same _segment instance.
        /// </summary>
        public IList<IScriptSegment> GetSegmentList()
        {
            return new[] { _segment };
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion

        /// <summary>
        /// Its Load and Run memory names both equal its own name, its offset and start are zero,
        /// and Omission keeps its default of false.
        /// </summary>
        private class ScriptSegment : IScriptSegment
        {
            public ScriptSegment(string name)
            {
                Name = name;
                Define = false;
                Load = name;
                Offset = 0;
                Run = name;
                Start = 0;
                Type = ScriptMemType.None;
            }

            #region IScriptSegment Members

            public bool Define { get; private set; }

            public string Load { get; private set; }

            public string Name { get; private set; }

            public int Offset { get; private set; }

            public bool Omission { get; private set; }

            public string Run { get; private set; }

            public int Start { get; private set; }

            public ScriptMemType Type { get; private set; }

            #endregion

            public override string ToString()
            {
                return Name;
            }
        }
    }
}
