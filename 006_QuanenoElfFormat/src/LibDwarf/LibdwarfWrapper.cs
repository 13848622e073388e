/*
 * P/Invoke declarations for the native libdwarf library, which reads DWARF debug data from an
 * object file. The functions follow libdwarf's handle-based flow: dwarf_init_path opens a file and
 * yields the debug handle that later calls depend on. CU headers are stepped through with
 * dwarf_next_cu_header_d, DIE trees are walked with dwarf_siblingof_b and dwarf_child, and
 * attributes are read with dwarf_attr and the form readers. Location lists, line tables and
 * .debug_addr tables each have their own open, read and dealloc calls. Most calls return a
 * ResultType status with results in out parameters, and the caller must release what it receives
 * with the matching dealloc call or dwarf_finish.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaneno.ElfFormat.LibDwarf
{
    public class LibdwarfWrapper
    {
        /// <summary>
        /// Resolved by the platform loader on the first call, so the library must be findable on
        /// the process search path.
        /// </summary>
        private const String LibDwarfLibrary = "libdwarf.dll";

        /// <summary>
        /// Releases everything tied to the debug handle; it belongs last, after the other
        /// deallocations.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void dwarf_finish(IntPtr dbg);
        /// <summary>
        /// On success dbg is the handle for the other calls; on failure error may hold a native
        /// error record. errhand and errarg feed the error callback.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_init_path(
            String path,
            IntPtr true_path_out_buffer,
            UInt32 true_path_bufferlen,
            UInt32 groupnumber,
            [MarshalAs(UnmanagedType.FunctionPtr)]Handler errhand,
            IntPtr errarg,
            out IntPtr dbg,
            out IntPtr error);

        /// <summary>
        /// Marshaled as a native function pointer, so the delegate instance passed in must stay
        /// referenced for as long as the library may call it, or the garbage collector can free it.
        /// </summary>
        public delegate void Handler(IntPtr error, IntPtr errarg);

        /// <summary>
        /// Each call advances to the next compile unit header; a nonzero isInfo selects
        /// .debug_info. A no-entry status means the units have run out.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_next_cu_header_d(
            IntPtr dbg,
            int isInfo,
            out IntPtr cuHeaderLength,
            out IntPtr versionStamp,
            out IntPtr abbrevOffset,
            out IntPtr addressSize,
            out IntPtr lengthSize,
            out IntPtr extensionSize,
            out IntPtr typeSignature,
            out IntPtr typeOffset,
            out IntPtr nextCuHeaderOffset,
            out IntPtr headerCuType,
            out IntPtr error);

        /// <summary>
        /// With a zero die this returns the first DIE of the current compile unit; otherwise it
        /// returns the next sibling.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_siblingof_b(
            IntPtr dbg,
            IntPtr die,
            int isInfo,
            out IntPtr returnSiblingDie,
            out IntPtr error);

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_child(
            IntPtr die,
            out IntPtr returnChildDie,
            out IntPtr error);

        /// <summary>
        /// Frees a DIE obtained from the sibling, child or offset calls.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void dwarf_dealloc_die(
            IntPtr die);
        /// <summary>
        /// Generic release; type tells libdwarf what kind of object space points at.
        /// </summary>
        [DllImport("libdwarf.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void dwarf_dealloc(
            IntPtr dbg,
            IntPtr space,
            UInt32 type
            );
        /// <summary>
        /// The name comes back as a native char pointer, which the caller converts, for example
        /// with Marshal.PtrToStringAnsi.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_diename(
            IntPtr die,
            out IntPtr name,
            out IntPtr error
            );

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_bytesize(
            IntPtr die,
            out UInt32 size,
            out IntPtr error
            );

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_tag(
            IntPtr die,
            out TagType tag,
            out IntPtr error);

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_lowpc(
            IntPtr die,
            out IntPtr address,
            out IntPtr error
            );

        /// <summary>
        /// form and returnClass tell whether the value is an address or an offset from low pc,
        /// which DWARF 4 and later allow.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_highpc_b(
            IntPtr die,
            out IntPtr address,
            out IntPtr form,
            out IntPtr returnClass,
            out IntPtr error
            );

        /// <summary>
        /// Looks up one attribute of a DIE; the returned handle is then read with whichever form
        /// function below fits its form.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_attr(
            IntPtr die,
            AttrType attrType,
            out IntPtr returnAttr,
            out IntPtr error);

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_formudata(
            IntPtr attr,
            out UInt32 returnValue,
            out IntPtr error);

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_formflag(
            IntPtr attr,
            out UInt32 returnValue,
            out IntPtr error);

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_formstring(
            IntPtr attr,
            out IntPtr returnValue,
            out IntPtr error);

        /// <summary>
        /// Gives the section-global offset of the referenced DIE, which dwarf_offdie_b turns back
        /// into a DIE handle.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_global_formref(
            IntPtr attr,
            out IntPtr returnOffset,
            out IntPtr error);

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_offdie_b(
            IntPtr dbg,
            IntPtr offset,
            out IntPtr isInfo,
            out IntPtr returnDie,
            out IntPtr error);

        /// <summary>
        /// locEntryCount bounds the index given to dwarf_get_locdesc_entry_d, and the head is freed
        /// with dwarf_dealloc_loc_head_c.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_get_loclist_c(
            IntPtr attr,
            out IntPtr locListHead,
            out UInt32 locEntryCount,
            out IntPtr error);

        /// <summary>
        /// locExprOpCountOut bounds the index given to dwarf_get_location_op_value_c on
        /// locEntryOut.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_get_locdesc_entry_d(
                IntPtr locListHead,
                UInt32 index,
                out LocListEntries lleValueOut,
                out UInt32 rawLowPC,
                out UInt32 rawHighPC,
                out Int32 debugaddrUnavailable,
                out Int64 lowPCCooked,
                out Int64 highPCCooked,
                out UInt32 locExprOpCountOut,
                out IntPtr locEntryOut,
                out IntPtr locListSourceOut,
                out UInt32 expressionOffsetOut,
                out UInt32 locDescOffsetOut,
                out IntPtr error
        );

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_get_location_op_value_c(
                IntPtr locDesc,
                UInt32 index,
                out OpType opOut,
                out UInt32 operand1,
                out UInt32 operand2,
                out UInt32 operand3,
                out UInt32 offsetForBranch,
                out IntPtr error);

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void dwarf_dealloc_loc_head_c(
                IntPtr locListHead);

        /// <summary>
        /// srcFiles points to a native array of fileCount char pointers.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_srcfiles(
            IntPtr die,
            out IntPtr srcFiles,
            out int fileCount,
            out IntPtr error);

        /// <summary>
        /// Opens the line table context of a compile unit DIE. dwarf_srclines_dealloc_b releases
        /// it, and the line buffer taken from it becomes invalid then.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_srclines_b(
            IntPtr die,
            out IntPtr versionOut,
            out IntPtr tableCount,
            out IntPtr lineContext,
            out IntPtr error);

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_srclines_from_linecontext(
            IntPtr lineContext,
            out IntPtr lineBuf,
            out IntPtr lineCount,
            out IntPtr error
        );

        /// <summary>
        /// Bounds for dwarf_srclines_files_data_b; the base index differs between DWARF versions,
        /// so iteration runs from baseIndex to endIndex rather than from 0.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_srclines_files_indexes(
            IntPtr lineContext,
            out Int32 baseIndex,
            out Int32 fileCount,
            out Int32 endIndex,
            out IntPtr error
            );

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_srclines_files_data_b(
            IntPtr lineContext,
            Int32 indexIn,
            out IntPtr fileName,
            out IntPtr dirIndex,
            out IntPtr lastModTime,
            out IntPtr fileLength,
            out IntPtr md5Ptr,
            out IntPtr error
            );

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern void dwarf_srclines_dealloc_b(
            IntPtr lineContext
            );

        /// <summary>
        /// Per-line readers; line is an entry of the buffer from dwarf_srclines_from_linecontext.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_linesrc(
                IntPtr line,
                out IntPtr fileName,
                out IntPtr error
        );


        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_lineno(
                IntPtr line,
                out IntPtr lineNumber,
                out IntPtr error
        );


        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_lineaddr(
                IntPtr line,
                out IntPtr address,
                out IntPtr error
        );


        /// <summary>
        /// Reads the .debug_addr table at sectionOffset. entryCount bounds
        /// dwarf_debug_addr_by_index, nextTableOffset locates the following table, and tableHeader
        /// is freed with dwarf_dealloc_debug_addr_table.
        /// </summary>
        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_debug_addr_table(
            IntPtr dbg,
            UInt32 sectionOffset,
            out IntPtr tableHeader,
            out IntPtr length,
            out IntPtr version,
            out IntPtr addressSize,
            out UInt32 atAddrBase,
            out UInt32 entryCount,
            out UInt32 nextTableOffset,
            out IntPtr error
        );

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_debug_addr_by_index(
            IntPtr tableHeader,
            UInt32 entryIndex,
            out UInt32 address,
            out IntPtr error
        );

        [DllImport(LibDwarfLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern ResultType dwarf_dealloc_debug_addr_table(
            IntPtr tableHeader
        );
    }
}
