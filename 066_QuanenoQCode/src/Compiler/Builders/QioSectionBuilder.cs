/*
 * Builds one QioModel from a QIO section. Assignments become named settings that map pins to
 * channel indexes, declarations are flattened to text and passed to the injected option setter,
 * and anything else is a parse error. The model goes to the initializer after the loop, even when
 * it is empty or every statement failed.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// Builds the QIO section: each setting maps pins to QIO channels ("name = [pa.0:q1, pa.1:x]",
    /// x or a name without a number for a pin with no channel, index -1); "key = value" statements
    /// go to the option setter.
    /// </summary>
    internal class QioSectionBuilder : ISectionBuilder
    {
        /// <summary>
        /// Captures the digits at the end of the channel text: "q12" gives 12. "x", "q" and "q1a"
        /// do not match and get -1. A digit run too long for int fails TryParse and also gets -1.
        /// </summary>
        private static readonly Regex indexPattern = new Regex(@"(\d+)$");

        private readonly IQCodeOptionSetter optionSetter;

        public QioSectionBuilder(IQCodeOptionSetter optionSetter)
        {
            this.optionSetter = optionSetter;
        }

        public void Build(BuildContext context, Section section)
        {
            var model = new QioModel { Location = section.Location };
            foreach (var stmt in section.Statements)
            {
                if (stmt is ExpressionAssignStatement)
                {
                    buildSetting(context, (ExpressionAssignStatement)stmt, model);
                }
                else if (stmt is DeclarationStatement)
                {
                    buildOption(context, (DeclarationStatement)stmt);
                }
                else
                {
                    context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                }
            }
            context.Initializer.SetQioSection(model);
        }

        private void buildOption(BuildContext context, DeclarationStatement stmt)
        {
            // The first Node child holds the value. A declaration without one is skipped, and no
            // error is recorded.
            var value = stmt.Children.OfType<Node>().FirstOrDefault();
            if (value == null)
            {
                return;
            }
            // Only the value node's Token children are used, with Operator tokens dropped, and
            // they are joined with commas. Tokens t1, an operator and t2 give "t1,t2".
            var text = string.Join(",", value.Children.OfType<Token>().Where(o => !(o is Operator)).Select(o => o.OriginalText));
            // Conversion and error reporting are left to the setter, which receives the shared
            // error collector together with the name, value and statement locations.
            optionSetter.SetValue(context.ErrorCollect, stmt.Identifier.Location, value.Location, stmt.Location, stmt.Identifier.OriginalText, text);
        }

        private void buildSetting(BuildContext context, ExpressionAssignStatement stmt, QioModel model)
        {
            var name = stmt.Children.OfType<IKeywordToken>().FirstOrDefault();
            var array = stmt.Children.OfType<IExpression>().FirstOrDefault();
            if (name == null || array == null)
            {
                context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                return;
            }
            // Setting names are compared ignoring case, so "Map" after "MAP" counts as a
            // redefinition. The first setting stays and the later one is dropped whole.
            if (model.Settings.Any(s => string.Compare(s.Name.Text, name.Name, true) == 0))
            {
                context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, name.Name);
                return;
            }
            var setting = new QioSetting { Name = new NameModel(name.Name, name.Location) };
            // Only binary elements are read as mappings, and any other element of the array is
            // ignored without an error. Mappings keep the order of the array.
            foreach (var map in array.Children.OfType<BinaryOperatorExpression>())
            {
                var operands = map.Expressions.OfType<PrimitiveExpression>().ToList();
                // There must be exactly two primitive operands and the left one must hold a
                // PinToken. A bad element is reported and skipped, while the rest of the setting
                // is still built.
                var pin = operands.Count == 2 ? operands[0].Children.OfType<PinToken>().FirstOrDefault() : null;
                if (pin == null)
                {
                    context.AddError(map.Location, QCodeErrorId.PARSE_ERROR);
                    continue;
                }
                var channel = operands[1].Children.OfType<Token>().First();
                var match = indexPattern.Match(channel.OriginalText);
                int index;
                if (!match.Success || !int.TryParse(match.Value, out index))
                {
                    index = -1;
                }
                setting.Mappings.Add(new QioPinMapping
                {
                    Pin = new PinModel(PinName.Get(pin.Port, pin.Feet), pin.Location),
                    Index = new NumberModel(index, channel.Location)
                });
            }
            model.Settings.Add(setting);
        }
    }
}
