/*
 * Data holders for GDB debugger results: breakpoints, watchpoints, memory blocks, stack locations,
 * disassembly, variables and watch trees. Only BreakPointInfo has parsing logic, turning one text
 * row of the breakpoint table into fields. Code outside these classes fills and reads the rest.
 * Setters marked internal can only be set inside this assembly, while other code reads them.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Quaneno.USBClassLibrary
{
    public class BreakPointInfo
    {
        public string Type { get; internal set; }
        public int Num { get; set; }
        public bool Enabled { get; set; }
        public int Address { get; set; }
        public string Function { get; set; }
        public string FileName { get; set; }
        public string File { get; set; }
        public int Line { get; set; }
        public string Original_Location { get; internal set; }

        /// <summary>
        /// Prints number, enabled flag, hex address, function and file:line; Address 288 prints as
        /// 0x120, e.g. "1 True 0x120 in main at main.c:12".
        /// </summary>
        override public string ToString()
        {
            return string.Format("{0} {1} 0x{2:X} in {3} at {4}:{5}", Num, Enabled, Address, Function, File, Line);
        }

        /// <summary>
        /// Reads one row of GDB's "info b" table, e.g.
        /// "1       breakpoint     keep y   0x00000120 in main at main.c:12": number, type,
        /// disposition, enabled, address, then "in" function and "at" file:line. A row that is not
        /// in this form throws.
        /// </summary>
        public static BreakPointInfo CreateBreakPointInfo(string line)
        {
            // Splitting on runs of spaces or tabs with empty entries dropped gives fixed token
            // positions, so parts[2] (disposition) is skipped and the indexes below rely on GDB's
            // column order.
            var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            // int.Parse and the base-16 Convert.ToInt32 throw on a malformed row; the hex parse
            // accepts the 0x prefix, so "0x00000120" gives 288, and only a literal "y" counts as
            // enabled.
            var info = new BreakPointInfo
            {
                Num = int.Parse(parts[0]),
                Type = parts[1],
                Enabled = parts[3] == "y",
                Address = Convert.ToInt32(parts[4], 16),
            };
            // The first "in" token names the function; the bounds check keeps a row without "in",
            // or ending in "in", from throwing and leaves Function null.
            var inIndex = Array.IndexOf(parts, "in");
            if (inIndex > 0 && inIndex + 1 < parts.Length)
            {
                info.Function = parts[inIndex + 1];
            }
            // The last "at" is taken so file:line comes from the final location token; without
            // one, FileName and File stay null and Line stays 0.
            var atIndex = Array.LastIndexOf(parts, "at");
            if (atIndex > 0 && atIndex + 1 < parts.Length)
            {
                var location = parts[atIndex + 1];
                var colon = location.LastIndexOf(':');
                info.FileName = colon < 0 ? location : location.Substring(0, colon);
                // File gets the same text as FileName, since the row carries only one location
                // string.
                info.File = info.FileName;
                info.Line = colon < 0 ? -1 : int.Parse(location.Substring(colon + 1));
            }
            return info;
        }
    }

    public class WatchPointInfo
    {
        public int Index { get; set; }
        public string Expression { get; set; }
    }

    public class MemoryInfo
    {
        public int Begin { get; internal set; }
        public int Offset { get; internal set; }
        public int End { get; set; }
        public byte[] Contents { get; set; }
    }

    public class LocationInfo
    {
        public int Address { get; internal set; }
        public string FunctionName { get; internal set; }
        public List<FrameArg> Args
        {
            get { return _args; }
            internal set { if (_args != null && _args != value) { _args = value; } }
        }
        public string FileName { get; internal set; }
        public string File { get; internal set; }
        public int Line { get; internal set; }

        /// <summary>
        /// Starts as an empty list, so reading Args before anything is assigned returns an empty
        /// list rather than null.
        /// </summary>
        private List<FrameArg> _args = new List<FrameArg>();
    }

    public class FrameArg
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class DisassemblyInfo
    {
        /// <summary>
        /// No initializer, so Info is null until a caller assigns a list.
        /// </summary>
        public List<Disassembly> Info { get; set; }
        public string File { get; internal set; }
        public string FileName { get; internal set; }
        public int Line { get; internal set; }
    }

    public class Disassembly
    {
        public int Address { get; set; }
        public int Offset { get; set; }
        public byte[] OPcode { get; set; }
        public string FunctionName { get; set; }
        public string Inst { get; set; }
    }

    public class VariableInfo
    {
        /// <summary>
        /// Created empty by the constructor; SetVariableList swaps in the caller's list by
        /// reference, so later changes to that list show through VariableList, and passing null
        /// makes VariableList null.
        /// </summary>
        private List<Variable> _variableInfo;

        public List<Variable> VariableList
        {
            get { return _variableInfo; }
        }

        public VariableInfo()
        {
            _variableInfo = new List<Variable>();
        }

        public void Parse(string data)
        {
        }

        public void SetVariableList(List<Variable> list)
        {
            _variableInfo = list;
        }
    }

    public class Variable
    {
        public string Name { get; set; } = string.Empty;
        public string ValueString { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to -1 until set; ValueInt casts and truncates toward zero, so 2.9 gives 2 and
        /// the default gives -1.
        /// </summary>
        public double Value { get; set; } = -1;
        public int ValueInt { get { return (int)Value; } }
    }

    public class WatchInfo
    {
        private string _ValueString;

        public string Name { get; set; }
        public int ChildNum { get; set; }
        public string ValueString {
            get
            {
                return _ValueString;
            }
            set
            {
                if (_ValueString != value)
                {
                    _ValueString = value;
                }
            }
        }
        public double Value { get; set; }
        public int ValueInt { get { return (int)Value; } }
        public string Type { get; set; }
        /// <summary>
        /// A new watch starts in scope until a caller sets this false.
        /// </summary>
        public bool InScope { get; set; } = true;
        public int ThreadId { get; set; }
        public List<WatchChildInfo> ChildList { get; set; }
    }

    public class WatchChildInfo
    {
        public string Name { get; set; }
        public string Expression { get; set; }
        public string PathExpresstion { get; set; }
        public string ValueString { get; set; }
        public double Value { get; set; }
        public int ValueInt { get { return (int)Value; } }
        public int ChildNum { get; set; }
        public string Type { get; set; }
        public List<WatchChildInfo> ChildList { get; set; }

        public WatchChildInfo() { }
        /// <summary>
        /// Sets every field except ChildList, which stays null; the parameterless constructor
        /// leaves all fields at their defaults.
        /// </summary>
        public WatchChildInfo(string name, string expression, string pathExpression, int childNum, string valueString, double value, string type)
        {
            Name = name;
            Expression = expression;
            PathExpresstion = pathExpression;
            ChildNum = childNum;
            ValueString = valueString;
            Value = value;
            Type = type;
        }
    }
}
