/*
 * Stands in for a memory definition built from a name alone, with every other setting at a fixed
 * default: defined, output enabled, no file, no fill, and zero start, size and page size with no
 * memory type. It exposes exactly one segment, named after the memory, which loads and runs in
 * that same memory at offset zero.
 */
using System;
using System.Collections.Generic;

using Quaneno.Assembly.Linker.Script;

namespace Quaneno.Assembly.Linker.Core.ExtraInfo
{
    /// <summary>
    /// Quaneno.Assembly.Linker内部で使用するMemoryクラス.
    /// IMemoryインターフェースより生成される．
    /// </summary>
    internal class MemLayout : IMemory
    {
        public MemLayout(string name)
        {
            Name = name;
            Define = true;
            File = string.Empty;
            Fill = false;
            FillVal = 0;
            PageSize = 0;
            Size = 0;
            Start = 0;
            Type = MemType.None;
            // The single segment is created once here, and every GetSegmentList call hands back
            // this same instance.
            _segment = new ScriptSegment(name);
            Output = true;
        }

        public bool Define { get; private set; }

        public String File { get; private set; }

        public bool Fill { get; private set; }

        public int FillVal { get; private set; }

        public int PageSize { get; private set; }

        public int Size { get; private set; }

        public int Start { get; private set; }

        public bool Output { get; private set; }

        /// <summary>
        /// Omission is never assigned, so it keeps its default of false.
        /// </summary>
        public bool Omission { get; private set; }

        public MemType Type { get; private set; }

        public IList<ISegment> GetSegmentList()
        {
            // Each call returns a new one-element array; seen through IList an array has a fixed
            // size, so Add or Remove on the result throw NotSupportedException.
            return new[] { _segment };
        }

        private readonly ISegment _segment;

        private class ScriptSegment : ISegment
        {
            public ScriptSegment(string name)
            {
                Name = name;
                // The segment reports Define as false even though its memory reports true.
                Define = false;
                Load = name;
                Offset = 0;
                Run = name;
                Start = 0;
                Type = MemType.None;
            }

            public string Name { get; private set; }
            public bool Define { get; private set; }
            public string Load { get; private set; }
            public int Offset { get; private set; }
            public string Run { get; private set; }
            public int Start { get; private set; }
            public bool Omission { get; private set; }
            public MemType Type { get; private set; }

            public override string ToString()
            {
                return Name;
            }
        }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
