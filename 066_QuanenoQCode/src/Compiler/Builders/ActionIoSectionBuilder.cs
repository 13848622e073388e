using System.Linq;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Syntax;
using IExpression = Quaneno.QCode.Syntax.IExpression;

namespace Quaneno.QCode.Compiler.Builders
{
    /// <summary>
    /// Builds the action IO section: the action pins ("name = [pa.0, pa.1]"), the configurations
    /// that give each pin a signal of an action file ("label = [file.signal, X, ...]", X for a pin
    /// without output) and the options ("key = value"), which go to the option setter.
    /// </summary>
    internal class ActionIoSectionBuilder : ISectionBuilder
    {
        private readonly IQCodeOptionSetter optionSetter;

        public ActionIoSectionBuilder(IQCodeOptionSetter optionSetter)
        {
            this.optionSetter = optionSetter;
        }

        public void Build(BuildContext context, Section section)
        {
            var model = new ActionIoModel();
            foreach (var stmt in section.Statements)
            {
                if (stmt is ExpressionAssignStatement)
                {
                    buildConfig(context, (ExpressionAssignStatement)stmt, model);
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
            context.Initializer.SetActionIoSection(model);
        }

        private void buildOption(BuildContext context, DeclarationStatement stmt)
        {
            // As in the option section, operators are dropped and the values joined with commas.
            var value = stmt.Children.OfType<Node>().FirstOrDefault();
            if (value == null)
            {
                return;
            }
            var text = string.Join(",", value.Children.OfType<Token>().Where(o => !(o is Operator)).Select(o => o.OriginalText));
            optionSetter.SetValue(context.ErrorCollect, stmt.Identifier.Location, value.Location, stmt.Location, stmt.Identifier.OriginalText, text);
        }

        private void buildConfig(BuildContext context, ExpressionAssignStatement stmt, ActionIoModel model)
        {
            var name = stmt.Children.OfType<IKeywordToken>().FirstOrDefault();
            var array = stmt.Children.OfType<IExpression>().FirstOrDefault();
            if (name == null || array == null)
            {
                context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                return;
            }
            var items = array.Children.OfType<PrimitiveExpression>().ToList();

            // A list of pins gives the action pins.
            if (items.Any() && items.All(o => o.Children.OfType<PinToken>().Any()))
            {
                foreach (var item in items)
                {
                    var pin = item.Children.OfType<PinToken>().First();
                    model.Pins.Add(new PinModel(PinName.Get(pin.Port, pin.Feet), pin.Location));
                }
                return;
            }

            if (model.Configs.Any(c => string.Compare(c.Label, name.Name, true) == 0))
            {
                context.AddError(name.Location, QCodeErrorId.REDEFINED_LABEL, name.Name);
                return;
            }
            var config = new QCodeAioConfig { Label = name.Name, Location = stmt.Location };
            foreach (var item in items)
            {
                var token = item.Children.OfType<Token>().FirstOrDefault();
                if (token == null)
                {
                    continue;
                }
                var configItem = new QCodeAioConfigItem { Location = item.Location };
                var text = token.OriginalText;
                var dot = text.IndexOf('.');
                // "file.signal" names a signal; X or any name without a dot leaves the pin
                // without output.
                if (dot > 0 && dot < text.Length - 1)
                {
                    configItem.VioFile = new NameModel(text.Substring(0, dot), item.Location);
                    configItem.SignalName = new NameModel(text.Substring(dot + 1), item.Location);
                }
                config.Items.Add(configItem);
            }
            model.Configs.Add(config);
        }
    }
}
