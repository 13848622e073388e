/*
 * Wraps an archive of object files so the linker can treat it as one file. Each member is loaded
 * as an ObjFile, and most queries are forwarded to the members in archive order with the results
 * joined together. AddRefSymbol stops at the first member that accepts the name. The library's own
 * RefCount starts at 1, and its ROM width comes from the first member only.
 */
using Quaneno.Assembly.Files;
using Quaneno.Core;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.Assembly.Linker.Core.ObjData
{
    internal class StaticLibFile : IObjFile
    {
        private List<IObjFile> _subObjList = new List<IObjFile>();

        public StaticLibFile(string path, LinkContext context)
        {
            this.Name = Path.GetFileName(path);

            var subfiles = ArFileReader.Read(path).SubFiles;
            foreach (var subfile in subfiles)
            {
                var obj = new ObjFile(subfile.Data, subfile.FileName, context);
                _subObjList.Add(obj);
                // Assigned for each member, so the library keeps the last member's mask ROM, which
                // is null if that member had no .note section.
                MaskRom = obj.MaskRom;
            }
            RefCount = 1;
        }

        public IMaskRom MaskRom { get; private set; }

        public string Name { get; private set; }

        public int RefCount { get; set; }

        /// <summary>
        /// Members are asked in order, and the first one that accepts the name ends the search.
        /// </summary>
        public bool AddRefSymbol(string symName, IGlobalReferenceCounter counter)
        {
            foreach (var obj in _subObjList)
            {
                if (obj.AddRefSymbol(symName, counter))
                {
                    return true;
                }
            }
            return false;
        }

        public void CollectGlobalSymbol(ISymbolTable symbolTable)
        {
            foreach (var obj in _subObjList)
            {
                obj.CollectGlobalSymbol(symbolTable);
            }
        }

        public ISection[] GetAbsSection()
        {
            List<ISection> ret = new List<ISection>();
            foreach (var obj in _subObjList)
            {
                ret.AddRange(obj.GetAbsSection());
            }
            return ret.ToArray();
        }

        public ISection[] GetAllSection()
        {
            List<ISection> all = new List<ISection>();
            foreach (var obj in _subObjList)
            {
                all.AddRange(obj.GetAllSection());
            }
            return all.ToArray();
        }
        public ISymbol[] GetDefinedSymbols()
        {
            List<ISymbol> ret = new List<ISymbol>();
            foreach (var obj in _subObjList)
            {
                ret.AddRange(obj.GetDefinedSymbols());
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Returns null when no member lists any dependencies. Otherwise the first non-null member
        /// list becomes the result, and later lists are appended to it.
        /// </summary>
        public List<string> GetDependLib()
        {
            List<string> ret = null;
            foreach (var item in this._subObjList)
            {
                var lib = item.GetDependLib();
                if( lib != null )
                {
                    if (ret == null)
                    {
                        ret = lib;
                    }
                    else
                    {
                        ret.AddRange(lib);
                    }
                }
            }
            return ret;
        }
        
        public RomWidth GetRomWidth()
        {
            // An empty archive reports Undfine.
            if (_subObjList.Count > 0)
            {
                return _subObjList[0].GetRomWidth();
            }
            return RomWidth.Undfine;
        }

        /// <summary>
        /// The filter flag is passed unchanged to each member.
        /// </summary>
        public ISection[] GetSectionByName(string name, bool omission)
        {
            List<ISection> ret = new List<ISection>();
            foreach (var obj in _subObjList)
            {
                ret.AddRange(obj.GetSectionByName(name, omission));
            }
            return ret.ToArray();
        }

        public void ReferenceUnknownSymbol(IGlobalReferenceCounter counter)
        {
        }
    }
}
