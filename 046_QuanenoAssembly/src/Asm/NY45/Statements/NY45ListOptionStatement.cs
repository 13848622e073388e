/*
 * Handles the list directive, whose comma-separated options are either key=value pairs or bare
 * names. Each name is matched against the Description text of the private OptionType enum and
 * turned into a small nested statement. That statement is processed at once against the same state
 * stack and context, and most of these statements only set one flag on the assembler
 * configuration. Names that match nothing produce error E00136, while names that match but have no
 * handler produce warning W20008.
 */
namespace Quaneno.Assembly.Asm.NY45.Statements
{
    using System;
    using System.ComponentModel;
    using System.Text;
    using Quaneno.Assembly.Asm.BinFile;
    using Quaneno.Assembly.Asm.Parser;
    using Quaneno.Assembly.Asm.Statements;
    using Quaneno.Assembly.Asm.States;
    using Quaneno.Util;

    internal class NY45ListOptionStatement : AbstractStatement
    {
        /// <summary>
        /// The Description attributes hold the option spellings that GetOptionType matches; the
        /// member names are only labels. ConfigBlockFile (f), ListingLinePerPage (l), MaxLoopCycle
        /// (n) and Radix (r) have no case in GetOptionStatement and fall to the unsupported
        /// warning.
        /// </summary>
        private enum OptionType
        {
            /// <summary>
            /// Unknown is what GetOptionType returns when the lookup fails. An option spelled
            /// unknown also matches this description and gets the same error.
            /// </summary>
            [Description("unknown")]
            Unknown,
            [Description("c")]
            CaseSentive,
            [Description("f")]
            ConfigBlockFile,
            [Description("l")]
            ListingLinePerPage,
            [Description("m")]
            MacroExpandAtSamePage,
            [Description("n")]
            MaxLoopCycle,
            [Description("r")]
            Radix,
            [Description("p")]
            SetProcessor,
            [Description("fulllist")]
            FullList,
            [Description("unlockrsvmem")]
            UnlockRsvMem,
            [Description("nocfgblk")]
            NoCfgBlk,
            [Description("forwardmacro")]
            ForwardMacro,
            [Description("nochecksfr")]
            NoCheckSfr
        }

        #region Members
        /// <summary>
        /// StringAssigns holds the key=value options and Ids the bare ones. PrintList walks
        /// Children, which holds both kinds.
        /// </summary>
        private readonly StringAssignList _el;

        #endregion Members

        #region Constructors

        public NY45ListOptionStatement(ISrcLoc srcLoc, StringAssignList el) : base(srcLoc)
        {
            _el = el;
        }
        #endregion Constructors

        #region Methods

        public override void Process(StateStack stack, IAssemblingContext context)
        {
            PrintList(context);

            // Every key=value option is processed before any bare option. For list
            // c=on,fulllist,p=X the order is c, then p, then fulllist.
            foreach (StringAssignStringNode stringAssign in _el.StringAssigns)
            {
                IStatement stmt = GetOptionStatement(stringAssign.Left, stringAssign.Right);

                stmt.Process(stack, context);
            }

            foreach (IdToken id in _el.Ids)
            {
                // Bare options pass null as their value. A bare p therefore reaches
                // SetIcBodyStatement with null and reports E00137.
                IStatement stmt = GetOptionStatement(id.Text, null);

                stmt.Process(stack, context);
            }
        }

        /// <summary>
        /// Maps an option name to its handler. The key is kept for messages, and the value is the
        /// text after =, or null for a bare option.
        /// </summary>
        private IStatement GetOptionStatement(string key, string value)
        {
            switch (GetOptionType(key))
            {
                case OptionType.SetProcessor:
                    return new SetIcBodyStatement(Location, value);
                case OptionType.CaseSentive:
                    return new NY45ListOptionCaseSensiveStatement(Location, key, value);
                case OptionType.FullList:
                    return new NY45FullListOptionStatement(Location);
                case OptionType.NoCfgBlk:
                    return new NoCfgBlkStatement(Location);
                case OptionType.UnlockRsvMem:
                    return new UnlockRsvMemStatement(Location);
                case OptionType.MacroExpandAtSamePage:
                    return new MacroExpandCtrlStatement(Location, value);
                case OptionType.ForwardMacro:
                    return new ForwardMacroStatement(Location);
                case OptionType.NoCheckSfr:
                    return new NoCheckSfrStatement(Location);
                case OptionType.Unknown:
                    return new NY45UnknowListOptionStatement(Location, key, value);
                // Reached by options that OptionType recognizes but that have no case above.
                default:
                    return new NY45UnsupportListOptionStatement(Location, key, value);
            }
        }

        /// <summary>
        /// Any exception thrown by the description lookup is caught and mapped to Unknown. An
        /// unmatched name is therefore reported through E00136 and is not thrown out of Process.
        /// </summary>
        private OptionType GetOptionType(string optionName)
        {
            try
            {
                return (OptionType)EnumEx.GetValueFromDescription(optionName, typeof(OptionType));
            }
            catch
            {
                return OptionType.Unknown;
            }
        }
        #endregion Methods

        #region PrivateClasses

        /// <summary>
        /// Handles option c. The value off, in any case, turns on case-insensitive symbols. Any
        /// other value turns them off and, if the bin file generator is an IgnoreCaseBinGen,
        /// replaces it with that generator's Target.
        /// </summary>
        private class NY45ListOptionCaseSensiveStatement : AbstractStatement
        {
            private readonly string _optionName;
            private readonly string _value;

            public NY45ListOptionCaseSensiveStatement(ISrcLoc location, string optionName, string value)
                : base(location)
            {
                _optionName = optionName;
                _value = value;
            }

            public override void Process(StateStack stack, IAssemblingContext context)
            {
                // Case sensitivity off means IgnoreCase = true, so c=off makes symbol names match
                // regardless of case.
                if (_value.Equals("off", StringComparison.OrdinalIgnoreCase))
                {
                    stack.Global.IgnoreCase = true;

                    return;
                }

                stack.Global.IgnoreCase = false;

                // After unwrapping, later output no longer goes through the IgnoreCaseBinGen
                // layer.
                if (context.BinfileGenerator is IgnoreCaseBinGen)
                {
                    ((NY45AssemblingContext)context).BinfileGenerator = ((IgnoreCaseBinGen)context.BinfileGenerator).Target;
                }
            }
        }

        /// <summary>
        /// Issues warning W20008 with the option name for recognized options that have no handler.
        /// It changes no state.
        /// </summary>
        private class NY45UnsupportListOptionStatement : AbstractStatement
        {
            private readonly string _optionName;
            private readonly string _value;

            public NY45UnsupportListOptionStatement(ISrcLoc location, string optionName, string value)
                : base(location)
            {
                _optionName = optionName;
                _value = value;
            }

            public override void Process(StateStack stack, IAssemblingContext context)
            {
                context.AddMessage(Location, MessageCode.W20008, new string[] { _optionName });
            }
        }

        /// <summary>
        /// Used when the name matches no option description. It reports error E00136 with the
        /// option name and changes no state.
        /// </summary>
        private class NY45UnknowListOptionStatement : AbstractStatement
        {
            private readonly string _optionName;
            private readonly string _value;

            public NY45UnknowListOptionStatement(ISrcLoc location, string optionName, string value)
                : base(location)
            {
                _optionName = optionName;
                _value = value;
            }

            public override void Process(StateStack stack, IAssemblingContext context)
            {
                context.AddMessage(Location, MessageCode.E00136, new string[] { _optionName });
            }
        }

        /// <summary>
        /// Handles option p, which selects the target processor by name through the dialect
        /// context's SetIcBody.
        /// </summary>
        private class SetIcBodyStatement : AbstractStatement
        {
            private readonly string _icname;
            public SetIcBodyStatement(ISrcLoc location, string icname)
                : base(location)
            {
                _icname = icname;
            }

            public override void Process(StateStack stack, IAssemblingContext context)
            {
                // Selecting the processor inside a macro definition cancels assembly through
                // InternalCancel and reports E11250.
                if (stack.IsCurrentlyInMacroDefine)
                {
                    context.InternalCancel();
                    context.AddMessage(Location, MessageCode.E11250);
                    return;
                }

                // A bare p or an empty value reports E00137. The spelling p comes from the enum
                // description, not a literal.
                if (string.IsNullOrEmpty(_icname))
                {
                    context.AddMessage(Location, MessageCode.E00137, new string[] { NY45ListOptionStatement.OptionType.SetProcessor.GetDescription() });
                    return;
                }

                // The name is upper-cased before InvertReplace, so p=ab and p=AB pass the same
                // text to SetIcBody.
                string normalized = _icname.ToUpper();
                normalized = ResourceMode.Instance.InvertReplace(normalized);
                ((NY45AssemblingContext)context).SetIcBody(Location, normalized);
            }
        }

        /// <summary>
        /// Handles fulllist by setting Config.FullList; any value given is ignored.
        /// </summary>
        private class NY45FullListOptionStatement : AbstractStatement
        {
            #region Constructors

            public NY45FullListOptionStatement(ISrcLoc location)
                : base(location)
            {
            }

            #endregion Constructors

            #region Methods

            public override void Process(StateStack stack, IAssemblingContext context)
            {
                context.Config.FullList = true;
            }
            #endregion
        }

        /// <summary>
        /// Handles forwardmacro by setting Config.PreScanMacro; it takes no value.
        /// </summary>
        private class ForwardMacroStatement : AbstractStatement
        {
            #region Constructors

            public ForwardMacroStatement(ISrcLoc location)
                : base(location)
            {
            }

            public override void Process(StateStack stack, IAssemblingContext context)
            {
                context.Config.PreScanMacro = true;
            }

            #endregion
        }

        /// <summary>
        /// Handles option m. Only the value y, in any case, enables Config.MacroCtrl; any other
        /// value disables it.
        /// </summary>
        private class MacroExpandCtrlStatement : AbstractStatement
        {
            /// <summary>
            /// Decided once in the constructor, so Process only copies it to the configuration.
            /// </summary>
            private bool _enable = false;
            #region Constructors

            public MacroExpandCtrlStatement(ISrcLoc location, string value)
                : base(location)
            {
                if (value.Equals("y", StringComparison.OrdinalIgnoreCase))
                {
                    _enable = true;
                }
            }
            #endregion

            #region Methods

            public override void Process(StateStack stack, IAssemblingContext context)
            {
                context.Config.MacroCtrl = _enable;
            }

            #endregion
        }

        /// <summary>
        /// Handles nocfgblk by setting Config.NoCfgBlk; it takes no value.
        /// </summary>
        private class NoCfgBlkStatement : AbstractStatement
        {
            #region Constructors

            public NoCfgBlkStatement(ISrcLoc location)
                : base(location)
            {
            }

            public override void Process(StateStack stack, IAssemblingContext context)
            {
                context.Config.NoCfgBlk = true;
            }
            #endregion
        }

        /// <summary>
        /// Handles unlockrsvmem by setting Config.UnlockRsvMem; it takes no value.
        /// </summary>
        private class UnlockRsvMemStatement : AbstractStatement
        {
            #region Constructors

            public UnlockRsvMemStatement(ISrcLoc location)
                : base(location)
            {
            }

            public override void Process(StateStack stack, IAssemblingContext context)
            {
                context.Config.UnlockRsvMem = true;
            }
            #endregion
        }

        /// <summary>
        /// Handles nochecksfr by setting Config.NoCheckSfr; it takes no value.
        /// </summary>
        private class NoCheckSfrStatement : AbstractStatement
        {
            #region Constructors

            public NoCheckSfrStatement(ISrcLoc location)
                : base(location)
            {
            }

            public override void Process(StateStack stack, IAssemblingContext context)
            {
                context.Config.NoCheckSfr = true;
            }
            #endregion
        }

        #region PrivateMethods

        /// <summary>
        /// Composes option text from Children, for example "list c=on,fulllist," for c=on and a
        /// bare fulllist. It writes the listing entry at the directive's location before any option
        /// is applied.
        /// </summary>
        private void PrintList(IAssemblingContext context)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("list ");
            foreach (IElement e in _el.Children)
            {
                if (e is StringAssignStringNode)
                {
                    StringAssignStringNode str = e as StringAssignStringNode;
                    sb.AppendFormat("{0}={1},", str.Left, str.Right);
                }
                else if (e is IdToken)
                {
                    IdToken id = e as IdToken;
                    sb.AppendFormat("{0},", id.Text);
                }
            }

            context.ListingWriter.Write(Location);
        }
        #endregion
        #endregion PrivateClasses
    }
}
