/*
 * Collects the statements of an IO section during the tree walk and, when the section is exited,
 * replaces them with the same statements in a fixed order. The order is the 2D array statement,
 * then the pin-keyed array statements sorted by port and then feet, then the ID-keyed array
 * statement, then the simple options in source order. The handlers fill the fields, getContent
 * reads them, and ExitIo_section resets them.
 */
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime.Misc;
using Quaneno.QCode.Syntax.Parser;
using System.Text;

namespace Quaneno.QCode.Syntax.Transform.details
{
    class PrettyFormatIoStatementOrder : SyntaxTransformRule {

        /// <summary>
        /// Pin-keyed array statements are kept in walk order and sorted only when the replacement
        /// text is built.
        /// </summary>
        List<QCodeParser.Io_stmt_arrayContext> pinContexts = new List<QCodeParser.Io_stmt_arrayContext>();
        QCodeParser.Io_stmt_arrayContext inputRContext;
        QCodeParser.Io_stmt_array2DContext matrixContext;
        List<QCodeParser.Io_stmt_simple_optionContext> inputRContext2 = new List<QCodeParser.Io_stmt_simple_optionContext>();

        public override void EnterIo_stmt_array(
             [NotNull] QCodeParser.Io_stmt_arrayContext context) {
            // The statement is routed by whether its target is an ID or a PIN; a statement with
            // neither is not kept.
            if (context.id_or_pin().ID() != null)
                inputRContext = context;
            else if (context.id_or_pin().PIN() != null)
                pinContexts.Add(context);
        }
        public override void EnterIo_stmt_array2D(
            [NotNull] QCodeParser.Io_stmt_array2DContext context) {
            matrixContext = context;
        }

        public override void ExitIo_stmt_simple_option(
            [NotNull] QCodeParser.Io_stmt_simple_optionContext context) {
            inputRContext2.Add(context);
        }

        /// <summary>
        /// The collected statements are cleared here, so a second IO section in the same file
        /// starts with only its own statements.
        /// </summary>
        public override void ExitIo_section(
                           [NotNull] QCodeParser.Io_sectionContext context) {

            // An empty section has no token range to replace, and First() would throw on an empty
            // sequence.
            if (context.io_stmt().Any() == false)
                return;

            var start = context.io_stmt().First().Start;
            var stop = context.io_stmt().Last().Stop;

            // The replacement covers every token between the first statement's start and the last
            // statement's stop. It must run before the fields are reset below, because getContent
            // reads them.
            Rewriter.Replace(start, stop, getContent());

            pinContexts.Clear();
            inputRContext = null;
            matrixContext = null;
            inputRContext2.Clear();

        }


        object getContent() {
            var content = new StringBuilder();
            if (matrixContext != null)
                content.AppendLine(Tokens.GetText(matrixContext));


            if (pinContexts.Count > 0)
                content.AppendLine(collectPinContent());


            if (inputRContext != null)
                content.AppendLine(Tokens.GetText(inputRContext));

            if (inputRContext2.Count > 0){
                foreach (var context in inputRContext2)
                    content.AppendLine(Tokens.GetText(context));
            }


            return content.ToString();
        }

        private string collectPinContent() {
            var pinList = new SortedDictionary<PinName, string>(new PinNameComparer());

            foreach (var pinContext in pinContexts) {
                var tx = pinContext.id_or_pin().PIN().GetText().ToUpper();
                var pin = PinName.Get(tx);

                // The key is the upper-cased pin text, so two statements that give equal Port and
                // Feet share one entry, and the later one's text is kept.
                pinList[pin] = Tokens.GetText(pinContext);
            }

            var sb = new StringBuilder();
            foreach (var e in pinList)
                sb.AppendLine(e.Value);
            // Trim drops the newline left by the final AppendLine, so getContent's own AppendLine
            // ends the pin block with exactly one newline.
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Compares Port first and uses Feet only to break a tie.
        /// </summary>
        private class PinNameComparer : IComparer<PinName> {
            public int Compare(PinName x, PinName y) {
                var rs = x.Port.CompareTo(y.Port);
                if (rs != 0)
                    return rs;
                rs = x.Feet.CompareTo(y.Feet);
                return rs;
            }
        }
    }
}
