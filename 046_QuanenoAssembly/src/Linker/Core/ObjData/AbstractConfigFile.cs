/*
 * Presents a block of configuration bytes to the linker as an object file with exactly one
 * section. The section is built lazily from the name and data that a subclass supplies. The file
 * defines no symbols, has no absolute sections and reports an undefined ROM width, so it takes
 * part in linking only through that single section. GetAllSection returns the section, and
 * GetSectionByName returns it on a matching name. Its reference count starts at 1, so
 * reference-based filtering keeps it.
 */
using Quaneno.Assembly.Linker.Core.Sections;
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.Assembly.Linker.Core.ObjData
{
    abstract internal class AbstractConfigFile : IObjFile
    {
        private readonly MaskRomId _icbody;
        
        protected AbstractConfigFile(MaskRomId icbody)
        {
            _icbody = icbody;
        }

        /// <summary>
        /// The mask ROM is looked up from the stored id on every read instead of being cached.
        /// </summary>
        public IMaskRom MaskRom => MaskRomManager.GetBody(_icbody);

        public int RefCount => 1;

        public bool AddRefSymbol(string symName, IGlobalReferenceCounter counter)
        {
            return false;
        }

        public void CollectGlobalSymbol(ISymbolTable symbolTable)
        {
        }

        public ISection[] GetAbsSection()
        {
            return new ISection[0];
        }

        public ISection[] GetAllSection()
        {
            return new ISection[] { GetSection() };
        }

        public ISymbol[] GetDefinedSymbols()
        {
            return new ISymbol[0];
        }

        public List<string> GetDependLib()
        {
            return null;
        }

        public RomWidth GetRomWidth()
        {
            return RomWidth.Undfine;
        }

        /// <summary>
        /// Only an exact, case-sensitive match of the subclass's section name yields the section.
        /// The second argument is ignored, so the section is returned whether or not it counts as
        /// referenced.
        /// </summary>
        public ISection[] GetSectionByName(string name, bool omission)
        {
            if (name != GetSectionName())
            {
                return new ISection[0];
            }
            return new ISection[] { GetSection() };
        }

        public void ReferenceUnknownSymbol(IGlobalReferenceCounter counter)
        {
        }

        public override string ToString()
        {
            return Name;
        }

        abstract protected byte[] GetConfigData();
        abstract protected string GetSectionName();

        /// <summary>
        /// Creates the section on first use and reuses it afterwards, so GetConfigData runs once
        /// per instance and every caller receives the same section object.
        /// </summary>
        private ISection GetSection()
        {
            if( _cbSection == null )
            {
                _cbSection = new CbSection(GetSectionName(), GetConfigData());
            }
            return _cbSection;
        }

        abstract public string Name { get; }

        private CbSection _cbSection;

        private class CbSection : AbstractSection
        {
            private readonly byte[] _data;
            /// <summary>
            /// The count starts at 1 so that filters which skip zero-count sections keep this
            /// section even when no symbol points into it.
            /// </summary>
            public CbSection(string name, byte[] data)
                : base(name)
            {
                _data = data;
                this.RefCount = 1;
            }

            public override void AddRefCount(IReferenceCounter counter)
            {
                RefCount++;
            }

            public override bool AddRefSymbol(string symName, IReferenceCounter counter)
            {
                return false;
            }

            /// <summary>
            /// The bytes become raw-data intermediate code exactly as they are; no symbol lookups
            /// take part.
            /// </summary>
            public override LinkedList<IntermediateCode> ConvertToIntermediateCode(ILinkerErrorCollect ec, IDisaICode disa)
            {
                return disa.FromRawData(_data, IntermediateOp.RawData);
            }

            public override int GetAlignment()
            {
                return 0;
            }

            public override byte[] GetBytes(ILinkerErrorCollect ec)
            {
                return _data;
            }

            public override int GetSize()
            {
                return _data.Length;
            }

            public override void ReferenceUnknownSymbol(IReferenceCounter counter)
            {

            }
        }
    }
}
