/*
 * Plain data types for assembler debug information. NyasmDbgLineNumItem maps a code address to a
 * source file, a line and a tag. NyasmDbgMacroExpand forms a tree of macro expansions, with an
 * address range, a parent link and a child list that is created on first use. NyasmDbgSourceFile
 * pairs a file name with its type, and NyasmDbgSymbol records a symbol's value, kind and where it
 * was declared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Quaneno.Core;

using Array = System.Array;

namespace Quaneno.QFile.NyasmFile
{

    [DebuggerDisplay("NyasmDbgLineNumItem Addr={Address} {FileNameWithoutDirectory,nq}:{Line}")]
    public struct NyasmDbgLineNumItem
    {
        public int Address;
        public string FileName;
        public int Line;
        public NyasmLineNumberTag Tag;

        public NyasmDbgLineNumItem(int address, string fileName, int line, NyasmLineNumberTag tag)
        {
            Address = address;
            FileName = fileName;
            Line = line;
            Tag = tag;
        }

        /// <summary>
        /// Only the DebuggerDisplay string uses this, so the debugger shows the bare file name
        /// instead of the full path.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string FileNameWithoutDirectory
        {
            get { return Path.GetFileName(FileName); }
        }
    }

    [DebuggerDisplay("NyasmDbgMacroExpand {MacroName}")]
    public class NyasmDbgMacroExpand
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<NyasmDbgMacroExpand> children;
        /// <summary>
        /// Yields an empty sequence rather than null when no child has been added, so callers can
        /// enumerate without a null check.
        /// </summary>
        public IEnumerable<NyasmDbgMacroExpand> Children
        {
            get
            {
                return children != null ? (IEnumerable<NyasmDbgMacroExpand>)children : Enumerable.Empty<NyasmDbgMacroExpand>();
            }
        }

        public int AddressEnd;
        public int AddressStart;
        public string MacroName;
        public NyasmDbgMacroExpand Parent;
        public string SourceFileName;
        public int SourceLine;

        /// <summary>
        /// The backing list is allocated on the first call, which keeps leaf nodes free of an empty
        /// list. The child's Parent field is not set here and has to be assigned separately.
        /// </summary>
        public void AddChild(NyasmDbgMacroExpand macro)
        {
            if (children == null)
            {
                children = new List<NyasmDbgMacroExpand>();
            }
            children.Add(macro);
        }
    }

    [DebuggerDisplay("NyasmDbgSourceFile {FileName}")]
    public struct NyasmDbgSourceFile
    {
        public string FileName;
        public NyasmDbgSourceFileType FileType;

        public NyasmDbgSourceFile(string fileName, NyasmDbgSourceFileType fileType)
        {
            FileName = fileName;
            FileType = fileType;
        }
    }

    [DebuggerDisplay("NyasmDbgSymbol {Name,nq}={Value}")]
    public struct NyasmDbgSymbol
    {
        public string DeclaredFileName;
        public int DeclaredLine;
        public string Name;
        public int Value;
        public NyasmDbgSymbolType SymbolType;

        public NyasmDbgSymbol(string name, int value, string declaredFileName, int declaredLine, NyasmDbgSymbolType symbolType)
        {
            Name = name;
            Value = value;
            DeclaredFileName = declaredFileName;
            DeclaredLine = declaredLine;
            SymbolType = symbolType;
        }
    }
}
