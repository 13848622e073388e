/*
 * Makes sure every pin in the supplied list has a complete setting statement in the file's I/O
 * section. While inside an existing section, single-pin array statements are rewritten with
 * generated settings, and 2D array pins are only recorded. On leaving the section, statements for
 * pins not yet written are inserted after insertPoint. If the file has no I/O section at all,
 * ExitFile appends a new "[I/O]" block instead. Settings are gathered in a SortedSet with
 * PinSettingComparer, so keys always come out in one fixed order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;

namespace Quaneno.QCode.Syntax.Transform.details
{
    using IToken = Antlr4.Runtime.IToken;

    class AddIoInitLowTransform : SyntaxTransformRule
    {
        /// <summary>
        /// Starts at the section header token and moves forward to the stop token of the latest
        /// rewritten array statement, so inserted statements land after the existing ones.
        /// </summary>
        IToken insertPoint;
        IEnumerable<Compiler.Pin> pins;

        /// <summary>
        /// Stays true unless EnterIo_section runs; ExitFile uses it to choose between adding a
        /// whole section and doing nothing.
        /// </summary>
        bool missingIoSection = true;
        /// <summary>
        /// Upper-cased names of pins already written in the section; ExitIo_section skips these so
        /// no pin is declared twice.
        /// </summary>
        HashSet<string> pinSet = new HashSet<string>();

        public AddIoInitLowTransform(IEnumerable<Compiler.Pin> pins)
        {
            this.pins = pins;
        }

        public override void EnterIo_section([NotNull] QCodeParser.Io_sectionContext context)
        {
            missingIoSection = false;
            insertPoint = context.IO_SECTION().Symbol;
        }

		    public override void EnterIo_stmt_array2D([NotNull] QCodeParser.Io_stmt_array2DContext context)
		    {
			    // 2D array statements keep their text; their pins are only recorded so that no
			    // duplicate statement is generated for them.
			    foreach (var p in context.io_array())
			    {
				    foreach (var o in p.io_option_pin())
				    {
					    MarkPinAsSet(o);
				    }
			    }
		    }

		    public override void EnterIo_stmt_array([NotNull] QCodeParser.Io_stmt_arrayContext context)
        {
            // Statements whose target is an ID rather than a PIN are left untouched.
            if (context.id_or_pin().PIN() != null)
            {
                var text = PinSettingFixup(context.id_or_pin().PIN().GetText().ToUpper(), context);

                Rewriter.Replace(context.Start, context.Stop, text);
            }
        }

        public override void ExitFile([NotNull] QCodeParser.FileContext context)
        {
            if (!missingIoSection)
            {
                return;
            }

            // With no pins there is nothing to declare, so no empty "[I/O]" header is added.
            if (!pins.Any())
            {
                return;
            }

            var sb = new StringBuilder("[I/O]" + Environment.NewLine);

            foreach (var pin in pins)
            {
                var id = pin.Name.ToString().ToUpper();

                sb.AppendLine(toSingleStmt(id, generateSingleStmt(pin)));
            }

            // When the parse tree has no stop token, the block replaces token index 0; otherwise
            // it is appended after the last token on a new line.
            if (context.Stop == null)
            {
                Rewriter.Replace(0, sb.ToString());
            }
            else
            {
                Rewriter.InsertAfter(context.Stop, Environment.NewLine + sb.ToString());
            }
        }

        [DebuggerDisplay("PinSetting {Key}:{Value}")]
        struct PinSetting
        {
            public string Key;
            public string Value;

            public PinSetting(string key, string value)
            {
                Key = key;
                Value = value;
            }
        }

        /// <summary>
        /// Orders keys as direction, inputtype, trigger, current, initial, busy, ignoring case.
        /// Listed keys come before unlisted ones, and unlisted keys sort alphabetically: "Trigger"
        /// vs "Direction" gives 2 - 0 = 2, so Direction comes first. Equal keys compare as 0, so a
        /// SortedSet keeps only the first setting added for a key.
        /// </summary>
        class PinSettingComparer : IComparer<PinSetting>
        {
            public int Compare(PinSetting x, PinSetting y)
            {
                string xKey = x.Key.ToLower();
                string yKey = y.Key.ToLower();

                int ix = IndexOf(xKey);
                int iy = IndexOf(yKey);

                if (ix != -1 && iy != -1)
                {
                    return ix - iy;
                }

                if (ix != -1)
                {
                    return -1;
                }

                if (iy != -1)
                {
                    return 1;
                }

                return xKey.CompareTo(yKey);
            }

            int IndexOf(string key)
            {
                for (int i = 0; i < keys.Length; i++)
                {
                    if (keys[i] == key)
                    {
                        return i;
                    }
                }

                return -1;
            }

            string[] keys = new string[] { "direction", "inputtype", "trigger", "current", "initial", "busy" };
        }

        public override void ExitIo_section([NotNull] QCodeParser.Io_sectionContext context)
        {
            StringBuilder sb = new StringBuilder();

            foreach (var pin in pins)
            {
                var id = pin.Name.ToString().ToUpper();

                if (pinSet.Contains(id))
                {
                    continue;
                }

                sb.AppendLine(toSingleStmt(id, generateSingleStmt(pin)));
            }

            // Nothing is inserted when every pin is already written. Trim removes the trailing
            // newline, and the leading newline separates the new text from the insert point token.
            if (sb.Length > 0)
            {
                var insertText = Environment.NewLine + sb.ToString().Trim();

                Rewriter.InsertAfter(insertPoint, insertText);
            }
        }

        /// <summary>
        /// Each convert overload maps an enum value to its QCode keyword and throws
        /// ArgumentException for any value it does not list.
        /// </summary>
        static string convert(PinInputMode mode)
        {
            switch (mode)
            {
                case PinInputMode.PULLHIGH:
                    return "pull-high";
                case PinInputMode.FLOATING:
                    return "floating";
                case PinInputMode.BIDIR_OD:
                    return "io_open-drain";
                case PinInputMode.BIDIR_PULLHIGH:
                    return "io_pull-high";

                default:
                    throw new ArgumentException("unknown input type");
            }
        }

        static string convert(Quaneno.Core.OutputInitial init)
        {
            switch (init)
            {
                case Quaneno.Core.OutputInitial.High:
                    return "high";
                case Quaneno.Core.OutputInitial.Low:
                    return "low";

                default:
                    throw new ArgumentException("unknown output initial");
            }
        }

        static string convert(PinOutputMode output)
        {
            switch (output)
            {
                case PinOutputMode.NORMAL:
                    return "normal";
                case PinOutputMode.LARGE_SINK:
                    return "large";

                default:
                    throw new ArgumentException("unknown output current");
            }
        }

        static string convertBusyLow(bool outputBusyLow)
        {
            if (outputBusyLow)
            {
                return "low";
            }

            return "high";
        }

        /// <summary>
        /// Builds settings from the pin model. Input pins get Direction, Trigger, InputType unless
        /// it is UNKNOWN, and Current/Initial for bidirectional modes. Output pins get Direction,
        /// Current, Initial and Busy. Any other mode yields an empty set, which toSingleStmt turns
        /// into null.
        /// </summary>
        SortedSet<PinSetting> generateSingleStmt(Compiler.Pin pin)
        {
            var ret = new SortedSet<PinSetting>(new PinSettingComparer());

            if (pin.Mode == PinMode.INPUT)
            {
                ret.Add(new PinSetting("Direction", "input"));

                if (pin.InputMode != PinInputMode.UNKNOWN)
                {
                    ret.Add(new PinSetting("InputType", convert(pin.InputMode)));
                }

                ret.Add(new PinSetting("Trigger", pin.HighTrigger ? "high" : "low"));

                if (pin.InputMode == PinInputMode.BIDIR_OD || pin.InputMode == PinInputMode.BIDIR_PULLHIGH)
                {
                    ret.Add(new PinSetting("Current", convert(pin.OutputMode)));
                    ret.Add(new PinSetting("Initial", convert(pin.OutputInitState)));
                }
            }
            else if (pin.Mode == PinMode.OUTPUT)
            {
                ret.Add(new PinSetting("Direction", "output"));
                ret.Add(new PinSetting("Current", convert(pin.OutputMode)));
                ret.Add(new PinSetting("Initial", convert(pin.OutputInitState)));
                ret.Add(new PinSetting("Busy", convertBusyLow(pin.OutputBusyLow)));
            }

            return ret;
        }

        private void MarkPinAsSet(QCodeParser.Io_option_pinContext context)
        {
            if (context.PIN() != null)
            {
                var name = context.PIN().GetText().ToUpper();

                pinSet.Add(name);
            }
        }

        string PinSettingFixup(string pinName, QCodeParser.Io_stmt_arrayContext context)
        {
            pinSet.Add(pinName);

            // Moves insertPoint past this statement so that missing pins are added after the last
            // array statement, not right after the header.
            if (insertPoint.TokenIndex < context.Stop.TokenIndex)
            {
                insertPoint = context.Stop;
            }

            // If the pin is in the supplied list, its statement is regenerated from the model;
            // otherwise the settings already written are kept but reordered.
            var pin = pins.FirstOrDefault(o => pinName.Equals(o.Name.ToString()));
            if (pin != null)
            {
                return toSingleStmt(pinName, generateSingleStmt(pin));
            }

            return toSingleStmt(pinName, toSettingList(context));
        }

        SortedSet<PinSetting> toSettingList(QCodeParser.Io_stmt_arrayContext context)
        {
            var ret = new SortedSet<PinSetting>(new PinSettingComparer());

            if (context.id_or_pin().PIN() == null)
            {
                return ret;
            }

            foreach (var o in context.io_array().io_option_assign())
            {
                if (o.io_option_assign_key().ID() != null)
                {
                    var key = o.io_option_assign_key().ID().GetText();
                    var value = o.io_option_assign_value().GetText();

                    // Only ID keys are copied. A key that repeats (ignoring case) is dropped after
                    // its first occurrence because the comparer treats it as equal.
                    ret.Add(new PinSetting(key, value));
                }
            }

            return ret;
        }

        string toSingleStmt(string pinName, SortedSet<PinSetting> settings)
        {
            var sb = new StringBuilder();

            foreach (var set in settings)
            {
                sb.AppendFormat(", {0}:{1}", set.Key, set.Value);
            }

            // Returns null for an empty set. Otherwise it gives, e.g., "PA0 = [Direction:input,
            // Trigger:high]".
            if (sb.Length == 0)
            {
                return null;
            }

            sb.Remove(0, 2);    // remove first ", "

            return string.Format("{0} = [{1}]", pinName, sb.ToString());
        }
    }
}
