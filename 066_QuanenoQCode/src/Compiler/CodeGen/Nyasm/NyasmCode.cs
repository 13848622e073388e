/*
 * Defines the node types that make up a generated Nyasm program: commands, data, comments, raw
 * lines, macro and conditional delimiters, includes, and markers. Every node reports a CodeCount.
 * It is 0 for the block-comment, group-code and record-location markers and 1 for every other
 * node. The nodes only hold values, and most of those are set at construction.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;

namespace Quaneno.QCode.Compiler.CodeGen.Nyasm
{
    internal class NyasmComment : INyasmCode
    {
        public NyasmComment(string content)
        {
            Content = content;
        }

        public string Content { get; private set; }

        public int CodeCount
        {
            get { return 1; }
        }
    }

    internal class NyasmBeginBlockComment : INyasmCode
    {
        public int CodeCount
        {
            get { return 0; }
        }

        private NyasmBeginBlockComment()
        {
        }

        /// <summary>
        /// Each read of Instance builds a new object, so two begin markers are never the same
        /// reference; identify them by type.
        /// </summary>
        public static NyasmBeginBlockComment Instance
        {
            get
            {
                return new NyasmBeginBlockComment();
            }
        }
    }

    internal class NyasmEndBlockComment : INyasmCode
    {
        public int CodeCount
        {
            get { return 0; }
        }

        private NyasmEndBlockComment()
        {
        }

        /// <summary>
        /// Like the begin marker, each read builds a new object, so check the type rather than
        /// comparing references.
        /// </summary>
        public static NyasmEndBlockComment Instance
        {
            get
            {
                return new NyasmEndBlockComment();
            }
        }
    }

    internal class NyasmCommand : INyasmCode
    {
        private INyasmExpressionCollection parameters;

        public NyasmCommand(string command, params INyasmExpression[] parameters)
        {
            Command = command;
            // The parameters are added to a new NyasmExpressionCollection that this command owns.
            this.parameters = new NyasmExpressionCollection().Add(parameters);
        }

        /// <summary>
        /// Turns the sequence into an array and goes through the params constructor.
        /// </summary>
        public NyasmCommand(string command, IEnumerable<INyasmExpression> parameters)
            : this(command, parameters.ToArray()) { }

        /// <summary>
        /// Takes the Expressions of the given collection and builds a new collection from them,
        /// rather than keeping the one passed in.
        /// </summary>
        public NyasmCommand(string command, INyasmExpressionCollection parameters)
            : this(command, parameters.Expressions) { }

        public string Command { get; private set; }

        public INyasmExpressionCollection Parameters
        {
            get
            {
                return parameters;
            }
        }

        public int CodeCount
        {
            get { return 1; }
        }
    }

    internal class NyasmData : INyasmCode
    {
        /// <summary>
        /// Starts empty. Add appends to it and returns this node, so calls can be chained, as in
        /// new NyasmData().Add(a).Add(b, c).
        /// </summary>
        private NyasmExpressionCollection datas = new NyasmExpressionCollection();

        public INyasmExpressionCollection Datas { get { return datas; } }

        public NyasmData Add(params INyasmExpression[] datas)
        {
            this.datas.Add(datas);
            return this;
        }

        public NyasmData Add(IEnumerable<INyasmExpression> datas)
        {
            return Add(datas.ToArray());
        }

        public int CodeCount
        {
            get { return 1; }
        }
    }

    internal class NyasmRawLine : INyasmCode
    {
        public int CodeCount
        {
            get { return 1; }
        }

        public NyasmRawLine(string content)
        {
            Content = content;
        }

        public string Content { get; private set; }
    }

    internal class NyasmBeginMacro : INyasmCode
    {
        private List<string> args;
        public NyasmBeginMacro(string name, params string[] args)
        {
            Name = name;
            // Copies the argument names into a private list, which ParameterNames exposes.
            this.args = new List<string>(args);
        }

        /// <summary>
        /// Unlike the other nodes, the name stays writable after construction.
        /// </summary>
        public string Name { get; set; }

        public int CodeCount
        {
            get { return 1; }
        }

        public IEnumerable<string> ParameterNames
        {
            get
            {
                return args;
            }
        }
    }

    internal class NyasmEndMacro : INyasmCode
    {
        public int CodeCount
        {
            get { return 1; }
        }

        /// <summary>
        /// A single instance created once. The constructor is private, so every end-of-macro node
        /// is this same reference.
        /// </summary>
        public static NyasmEndMacro Instance { get; } = new NyasmEndMacro();

        private NyasmEndMacro() { }
    }

    internal class NyasmIf : INyasmCode
    {
        private INyasmExpression expr;

        public int CodeCount
        {
            get { return 1; }
        }

        public NyasmIf(INyasmExpression expr)
        {
            this.expr = expr;
        }

        public INyasmExpression Expression { get { return expr; } }
    }

    internal class NyasmElse : INyasmCode
    {
        public int CodeCount
        {
            get { return 1; }
        }

        private NyasmElse()
        {}

        /// <summary>
        /// The only instance, because the constructor is private; code can compare against it by
        /// reference.
        /// </summary>
        public static INyasmCode Instance = new NyasmElse();
    }

    internal class NyasmEndIf : INyasmCode
    {
        public int CodeCount
        {
            get { return 1; }
        }

        private NyasmEndIf()
        {
        }

        /// <summary>
        /// The only instance; end-if nodes can be compared against it by reference.
        /// </summary>
        public static INyasmCode Instance = new NyasmEndIf();
    }

    internal class NyasmIncludata : INyasmCode
    {
        public NyasmIncludata(string file)
        {
            FileName = file;
        }

        public string FileName { get; private set; }

        public int CodeCount
        {
            get { return 1; }
        }
    }

    internal class NyasmInclude : INyasmCode
    {
        public NyasmInclude(string file)
        {
            FileName = file;
        }

        public string FileName { get; private set; }

        public int CodeCount
        {
            get { return 1; }
        }
    }

    internal class NyasmBeginGroupCode : INyasmCode
    {
        /// <summary>
        /// The only instance, created when the type is initialised; the private constructor
        /// prevents any other.
        /// </summary>
        public static INyasmCode Instance = new NyasmBeginGroupCode();
        private NyasmBeginGroupCode()
        {

        }

        public int CodeCount
        {
            get { return 0; }
        }
    }

    internal class NyasmEndGroupCode : INyasmCode
    {
        /// <summary>
        /// The only instance, paired with NyasmBeginGroupCode.Instance to delimit a group.
        /// </summary>
        public static INyasmCode Instance = new NyasmEndGroupCode();

        private NyasmEndGroupCode()
        {

        }

        public int CodeCount
        {
            get { return 0; }
        }
    }

    /// <summary>
    /// Marker that carries a source location; its CodeCount of 0 means it counts for no code of its
    /// own.
    /// </summary>
    internal class NyasmRecordLocation : INyasmCode
    {
        public int CodeCount
        {
            get { return 0; }
        }

        public NyasmRecordLocation(ITextLocation location)
        {
            Location = location;
        }
        public ITextLocation Location { get; private set; }
    }
}
