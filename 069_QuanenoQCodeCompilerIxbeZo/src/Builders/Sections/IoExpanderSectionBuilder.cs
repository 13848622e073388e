/*
 * Turns the statements of the IO expander section into the program's IoExpanderModel. Build walks
 * the statements once. Declarations go through OptionStatementHelper into a GenericOptionSetter
 * over the model's option map. Assignments are split by whether a pin token appears among their
 * direct children: pin assignments become per-pin setting items, and the rest are read as an
 * expander matrix. Key and value words of pin settings are rewritten into the normalized reserved
 * words before they reach the model. Anything that cannot be read is reported to the build context
 * and skipped, so one bad statement never stops the rest of the section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders
{
    /// <summary>
    /// Builds the IO expander section: option lines ("IO_Expander_Exp0 = Enable", bus pins,
    /// slave ids, debounce) go to the section's option map, "EXPn_Matrix = [rows] * [columns]"
    /// to the matrix mapping of expander n, and pin lines such as
    /// "EXP0_P0.1 = [Direction: Input, InputType: Pull-High, Trigger: Low, Initial: Low,
    /// Busy: High]" to the pin settings. The section's words are kept in the normalized form
    /// the expander validator and the pin allocation read: Direction is IO with IN / OUT,
    /// InputType is INPUT_TYPE with INPUT_FLOAT / INPUT_PULL_HIGH / INPUT_PULL_LOW, and
    /// Trigger, Initial and Busy take TRIGGER_RISING (High) or TRIGGER_FALLING (Low).
    /// </summary>
    internal class IoExpanderSectionBuilder : IxbeZoBuilderBase
    {
        /// <summary>
        /// Matches the matrix name case-insensitively, with exactly one digit as the expander
        /// number: "EXP1_Matrix" gives group "1", while "exp12_matrix" or plain "Matrix" fail and
        /// end as syntax errors.
        /// </summary>
        private static readonly Regex matrixName = new Regex(@"^exp(\d)_matrix$", RegexOptions.IgnoreCase);

        public IoExpanderSectionBuilder(IServiceProvider provider) : base(provider) { }

        protected override void Build(BuildContext context, QCodeProgram prog, Section section)
        {
            // The model is taken from the program rather than created here, so the option map,
            // matrices and pin settings all collect into the one expander model the program holds.
            var model = prog.IoExpanderSection;
            model.Location = section.Location;
            // Options set through this setter land in the model's option map, tagged with the IO
            // expander section id.
            var options = new GenericOptionSetter<IoExpOption>(model.OptionMap, SectionId.IO_EXPANDER);

            foreach (var stmt in section.Statements)
            {
                if (stmt is DeclarationStatement)
                {
                    var decl = (DeclarationStatement)stmt;
                    ITextLocation loc;
                    string value;
                    if (!OptionStatementHelper.TryGetValue(decl, out loc, out value))
                    {
                        context.AddError(decl.Location, QCodeErrorId.SyntaxError);
                        continue;
                    }
                    options.SetValue(context.ErrorCollect, decl.Identifier.Location, loc, decl.Location, decl.Identifier.OriginalText, value);
                }
                else if (stmt is ExpressionAssignStatement)
                {
                    var assign = (ExpressionAssignStatement)stmt;
                    // Only direct children are searched, so the pin has to be the assignment's own
                    // target; a pin inside the value does not make the statement a pin setting.
                    var pin = assign.Children.OfType<PinToken>().FirstOrDefault();
                    if (pin != null)
                        buildPinSetting(context, model, pin, assign);
                    else
                        buildMatrix(context, model, assign);
                }
                else
                {
                    context.AddError(stmt.Location, QCodeErrorId.SyntaxError);
                }
            }
        }

        private void buildMatrix(BuildContext context, IoExpanderModel model, ExpressionAssignStatement stmt)
        {
            // The target name is the first token that is not trivia, so spaces or comments written
            // before it do not hide it.
            var id = stmt.Children.OfType<IToken>().FirstOrDefault(o => !(o is Trivia));
            var m = id == null ? null : matrixName.Match(id.OriginalText.Trim());
            var expr = stmt.Expression as BinaryOperatorExpression;
            // The value must be a binary expression holding exactly two arrays, rows then columns.
            // Any other shape leaves this list empty or the wrong size, and the statement ends as
            // a syntax error.
            var arrays = expr == null ? new List<ArrayExpression>() : expr.Expressions.OfType<ArrayExpression>().ToList();
            if (m == null || !m.Success || arrays.Count != 2)
            {
                context.AddError(stmt.Location, QCodeErrorId.SyntaxError);
                return;
            }
            // The group is a single digit, so int.Parse cannot fail here. The range is then
            // checked against the helper's maximum, with the error placed at the name.
            var expId = int.Parse(m.Groups[1].Value);
            if (expId >= IoExpanderHelper.MAX_IO_EXPANDER)
            {
                context.AddError(id.Location, QCodeErrorId.SyntaxError);
                return;
            }

            var value = new IoExpMatrixOptionValue { NameLocation = id.Location };
            // pins is a lazy iterator, so its errors for bad entries are raised while AddRange
            // enumerates it. Rows and columns are both read, and reported, before the duplicate
            // check below.
            value.Rows.AddRange(pins(context, arrays[0]));
            value.Columns.AddRange(pins(context, arrays[1]));
            // A second matrix for the same expander is reported at the statement and dropped, so
            // the first mapping stays.
            if (model.MatrixExists(expId))
            {
                context.AddError(stmt.Location, QCodeErrorId.CONFIG_DUPLICATE_STATEMENT);
                return;
            }
            model.AddMatrixMapping(expId, value);
        }

        private static IEnumerable<PinName> pins(BuildContext context, ArrayExpression array)
        {
            foreach (var e in array.Expressions)
            {
                // The entry is read through its first non-trivia descendant token, or through the
                // expression itself when it is a token, so a wrapped pin or word is still found.
                var token = e.Descendant().OfType<IToken>().FirstOrDefault(o => !(o is Trivia)) ?? (e as IToken);
                var pin = token as PinToken;
                if (pin != null)
                {
                    yield return PinName.Get(pin.Port, pin.Feet);
                    continue;
                }
                var word = token as ReservedWordToken;
                // The IO-prefixed and the plain GND and VDD words map to the same supply names.
                // Every other entry is reported with its text and left out of the list.
                if (word != null && (word.Id == ReservedWordId.IO_GND || word.Id == ReservedWordId.GND))
                    yield return PinName.GND;
                else if (word != null && (word.Id == ReservedWordId.IO_VDD || word.Id == ReservedWordId.VDD))
                    yield return PinName.VDD;
                else
                    context.AddError(e.Location, QCodeErrorId.ERR_INVALID_PORT_FORMAT, e.ToString());
            }
        }

        private void buildPinSetting(BuildContext context, IoExpanderModel model, PinToken pinToken, ExpressionAssignStatement stmt)
        {
            // Pin settings must be an array of cells; a pin assignment with any other value is
            // reported and adds no setting.
            var cells = stmt.Expression as ArrayExpression;
            if (cells == null)
            {
                context.AddError(stmt.Location, QCodeErrorId.SyntaxError);
                return;
            }
            var items = new List<IoExpPinSettingItem>();
            foreach (var e in cells.Expressions)
            {
                var cell = e as BinaryOperatorExpression;
                // The key is the first non-trivia token on the left of the cell and the value is
                // the last one on the right, so in "Direction: Input" they are Direction and
                // Input.
                var key = cell == null ? null : cell.Expressions.First().Descendant().OfType<IToken>().FirstOrDefault(o => !(o is Trivia));
                var value = cell == null ? null : cell.Expressions.Last().Descendant().OfType<IToken>().LastOrDefault(o => !(o is Trivia));
                // A malformed cell is reported and skipped, while the other cells of the same pin
                // are still kept.
                if (key == null || value == null)
                {
                    context.AddError(e.Location, QCodeErrorId.SyntaxError);
                    continue;
                }
                var keyId = normalizeKey(key);
                var valueId = normalizeValue(keyId, value);
                items.Add(new IoExpPinSettingItem(
                    new EnumModel<ReservedWordId>(keyId, key.Location),
                    new EnumModel<ReservedWordId>(valueId, value.Location)));
            }
            // All items go to the model at once, with the pin, its location and the error
            // collector. Keys and values that did not normalize are included as read.
            model.AddPinSetting(context.ErrorCollect, new PinModel(PinName.Get(pinToken.Port, pinToken.Feet), pinToken.Location), items);
        }

        private static ReservedWordId idOf(IToken token)
        {
            var word = token as ReservedWordToken;
            // A token that is not a reserved word gives Unknown, which is why both normalizers
            // also compare the lowercased text.
            return word != null ? word.Id : ReservedWordId.Unknown;
        }

        private static ReservedWordId normalizeKey(IToken token)
        {
            var id = idOf(token);
            // Matching falls back to the text so that a key written as a plain identifier still
            // normalizes: "InputType" lowercases to "inputtype" and gives INPUT_TYPE, and
            // "Direction" gives IO.
            var text = token.OriginalText.Trim().ToLowerInvariant();
            if (id == ReservedWordId.IO_DIRECTION || text == "direction") return ReservedWordId.IO;
            if (id == ReservedWordId.INPUT_TYPE || text == "inputtype") return ReservedWordId.INPUT_TYPE;
            if (id == ReservedWordId.TRIGGER || text == "trigger") return ReservedWordId.TRIGGER;
            if (id == ReservedWordId.INITIAL || text == "initial") return ReservedWordId.OUTPUT_INIT;
            if (id == ReservedWordId.BUSY || text == "busy") return ReservedWordId.OUTPUT_BUSY;
            // Other keys stay as they are, and the validator reports them as not allowed.
            return id;
        }

        private static ReservedWordId normalizeValue(ReservedWordId key, IToken token)
        {
            var id = idOf(token);
            var text = token.OriginalText.Trim().ToLowerInvariant();
            // Values are read according to the normalized key, so the same word maps differently
            // per key. "Low" under Trigger, Initial or Busy gives TRIGGER_FALLING, but under
            // Direction it matches nothing.
            switch (key)
            {
                case ReservedWordId.IO:
                    if (id == ReservedWordId.INPUT || text == "input" || text == "in") return ReservedWordId.IN;
                    if (id == ReservedWordId.OUTPUT || text == "output" || text == "out") return ReservedWordId.OUT;
                    break;
                case ReservedWordId.INPUT_TYPE:
                    if (id == ReservedWordId.FLOATING || text == "floating") return ReservedWordId.INPUT_FLOAT;
                    if (id == ReservedWordId.PULL_HIGH || text == "pull-high") return ReservedWordId.INPUT_PULL_HIGH;
                    if (id == ReservedWordId.PULL_LOW || text == "pull-low") return ReservedWordId.INPUT_PULL_LOW;
                    break;
                case ReservedWordId.TRIGGER:
                case ReservedWordId.OUTPUT_INIT:
                case ReservedWordId.OUTPUT_BUSY:
                    if (id == ReservedWordId.HIGH || text == "high") return ReservedWordId.TRIGGER_RISING;
                    if (id == ReservedWordId.LOW || text == "low") return ReservedWordId.TRIGGER_FALLING;
                    break;
            }
            // Anything else is kept, and the validator reports it as an invalid value.
            return id;
        }
    }
}
