/*
 * Data model of a link map: segments (name, start, size), symbols (name, value), modules with
 * their sections, and linker messages. MapResult gathers these through its Add methods, and its
 * getters return the live lists, so later additions show up in them. Module instead hands out a
 * read-only view of its sections.
 */
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.MemMap
{
    public struct MapSegment
    {
        public string Name;
        public int Start;
        public int Size;

        internal MapSegment(string name, int start, int size)
        {
            this.Name = name;
            this.Start = start;
            this.Size = size;
        }
    }

    public struct MapSymbol
    {
        public string Name;
        public int Value;

        internal MapSymbol(string name, int value)
        {
            this.Name = name;
            this.Value = value;
        }
    }

    public struct ModuleSection
    {
        public string Name;
        public int Offset;
        public int Size;
        public int Alignment;

        internal ModuleSection(string name, int offset, int size, int align)
        {
            this.Name = name;
            this.Offset = offset;
            this.Size = size;
            this.Alignment = align;
        }
    }

    internal class MapResult : IMapResult
    {
        private readonly List<IModule> _modules = new List<IModule>();
        private readonly List<MapSegment> _segments = new List<MapSegment>();
        private readonly List<MapSymbol> _symbols = new List<MapSymbol>();
        private readonly List<LinkerMessage> _errors = new List<LinkerMessage>();

        public List<IModule> GetModules()
        {
            return _modules;
        }

        public List<MapSegment> GetSegments()
        {
            return _segments;
        }

        public List<MapSymbol> GetSymbols()
        {
            return _symbols;
        }

        public List<LinkerMessage> GetErrors()
        {
            return _errors;
        }

        /// <summary>
        /// ErrorCollect forwards each formatted message here as it is recorded.
        /// </summary>
        public void AddError(LinkerMessage msg)
        {
            _errors.Add(msg);
        }

        /// <summary>
        /// Takes the concrete Module, though the list is typed as IModule.
        /// </summary>
        public void AddModule(Module m)
        {
            _modules.Add(m);
        }

        public void AddSegment(string name, int start, int size)
        {
            _segments.Add(new MapSegment(name, start, size));
        }

        public void AddSymbol(string name, int value)
        {
            _symbols.Add(new MapSymbol(name, value));
        }
    }

    internal class Module : IModule
    {
        private readonly List<ModuleSection> _sections;

        public Module(string name)
        {
            this.Name = name;
            this._sections = new List<ModuleSection>();
        }

        public string Name { get; private set; }

        /// <summary>
        /// Read-only wrapper over the live list: callers see later additions but cannot add or
        /// remove.
        /// </summary>
        public IList<ModuleSection> GetSections()
        {
            return _sections.AsReadOnly();
        }

        /// <summary>
        /// Adds one section per call, in call order.
        /// </summary>
        public void AddSections(string name, int offset, int size, int align)
        {
            var sec = new ModuleSection(name, offset, size, align);

            _sections.Add(sec);
        }
    }
}
