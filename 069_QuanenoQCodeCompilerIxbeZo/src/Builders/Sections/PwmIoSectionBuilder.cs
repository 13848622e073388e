using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Syntax;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders
{
    /// <summary>
    /// Builds the PWM IO section: option lines go to the section's options, the pin list
    /// ("Pins = [PA0, PA1]") names the PWM pins, and every other list ("name = [file.sig, X]")
    /// is a PWM config whose entries are mapped to the pins in order (X is no output).
    /// Options whose value is a PWM frame rate or a PIO convert mode set the section's frame
    /// rates and convert mode.
    /// </summary>
    internal class PwmIoSectionBuilder : IxbeZoBuilderBase
    {
        public PwmIoSectionBuilder(IServiceProvider provider) : base(provider) { }

        protected override void Build(BuildContext context, QCodeProgram prog, Section section)
        {
            var model = prog.PioSection;
            model.Location = section.Location;
            var options = new GenericOptionSetter<PwmIoOption>(model.Options, SectionId.PWM_IO);

            var configs = new List<Tuple<IToken, ArrayExpression, ITextLocation>>();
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
                    continue;
                }

                var assign = stmt as ExpressionAssignStatement;
                var id = assign == null ? null : assign.Children.OfType<IToken>().FirstOrDefault(o => !(o is Trivia));
                var array = assign == null ? null : assign.Expression as ArrayExpression;
                if (id == null || array == null)
                {
                    context.AddError(stmt.Location, QCodeErrorId.SyntaxError);
                    continue;
                }

                var pinTokens = array.Expressions.SelectMany(e => e.Descendant().OfType<PinToken>()).ToList();
                if (pinTokens.Any())
                {
                    foreach (var p in pinTokens)
                        model.Pins.Add(new PinModel(PinName.Get(p.Port, p.Feet), p.Location));
                }
                else
                {
                    // Configs are mapped once all pins are known.
                    configs.Add(new Tuple<IToken, ArrayExpression, ITextLocation>(id, array, assign.Location));
                }
            }

            foreach (var c in configs)
            {
                buildConfig(context, model, c.Item1, c.Item2, c.Item3);
            }

            applyOptionValues(model, prog);
        }

        private void buildConfig(BuildContext context, PwmIoModel model, IToken id, ArrayExpression array, ITextLocation location)
        {
            var label = id.OriginalText.Trim();
            if (model.Items.Any(o => string.Compare(o.Label, label, true) == 0))
            {
                context.AddError(id.Location, QCodeErrorId.REDEFINED_LABEL, label);
                return;
            }

            var config = new PwmConfig { Label = label, Location = location };
            var index = 0;
            foreach (var e in array.Expressions)
            {
                var token = e.Descendant().OfType<IToken>().FirstOrDefault(o => !(o is Trivia));
                if (token == null) continue;
                var item = new PwmConfigItem { Location = e.Location };
                if (index < model.Pins.Count)
                    item.Pin = model.Pins[index].Name;

                var text = token.OriginalText.Trim();
                var dot = text.IndexOf('.');
                if (dot > 0 && dot < text.Length - 1)
                {
                    item.VioFile = new NameModel(text.Substring(0, dot), token.Location);
                    item.SignalName = new NameModel(text.Substring(dot + 1), token.Location);
                }
                else if (string.Compare(text, "x", true) != 0)
                {
                    context.AddError(token.Location, QCodeErrorId.ActionLabelMustMatchExistedActionFileFormat, text);
                }
                config.Items.Add(item);
                index++;
            }
            model.Items.Add(config);
        }

        /// <summary>
        /// A frame rate given in the section (or, failing that, the PWM frame rate option of the
        /// program) applies to the hardware PWM ports and the software PWM alike.
        /// </summary>
        private static void applyOptionValues(PwmIoModel model, QCodeProgram prog)
        {
            var values = model.Options.Values.Select(o => o.Value).ToList();

            var rate = values.OfType<PWMFrameRate>().Cast<PWMFrameRate?>().FirstOrDefault();
            if (!rate.HasValue && prog.Option.IsOptionSet(OptionId.PwmFrameRate) && prog.Option.GetValue(OptionId.PwmFrameRate) is PWMFrameRate)
                rate = (PWMFrameRate)prog.Option.GetValue(OptionId.PwmFrameRate);
            if (rate.HasValue)
            {
                model.HwPwmPBFrameRate = rate.Value;
                model.HwPwmPDFrameRate = rate.Value;
                model.SwPwmFrameRate = rate.Value;
            }

            var mode = values.OfType<PioConvertMode>().Cast<PioConvertMode?>().FirstOrDefault();
            if (mode.HasValue)
                model.ConvertMode = mode.Value;
        }
    }
}
