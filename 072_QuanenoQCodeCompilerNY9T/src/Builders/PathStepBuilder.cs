/*
 * Turns syntax steps into NY9T model steps. A chain of step handlers creates the base step. Each
 * bg or repeat extension on the step then wraps that result in a decorator, in the order the
 * extensions appear. Argument-count errors are reported to the error collector.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY9T.Builders.StepCreators;
using Quaneno.QCode.Compiler.NY9T.Builders.SwitchCreators;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.NY9T.Model.Paths;
using System.Linq;
using Quaneno.QCode.Compiler.NY9T.Builders.LoopStepCreators;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY9T.Model.Steps;

namespace Quaneno.QCode.Compiler.NY9T.Builders {
    class PathStepBuilder {
        StepCreateHandler _handler;
        IErrorCollect ec;
        public PathStepBuilder(IErrorCollect ec) {
            this.ec = ec;
            // Handlers are chained by calling SetNext on the head. The composite handler gets the
            // head itself, and the conditional and loop handlers get this builder, so they can
            // build the steps they contain.
            _handler = new CommandStepHandler(new StepParameterPatternFactory());
            _handler.SetNext(new UnknownCommandHandler());
            _handler.SetNext(new VarAssignStepHandler());
            _handler.SetNext(new StepUnaryOperatorHandler());
            _handler.SetNext(new SwitchStepHandler());
            _handler.SetNext(new ConditionalStepHandler(this));
            _handler.SetNext(new CompositeStepHandler(_handler));
            _handler.SetNext(new WhileStepHandler(this));
            _handler.SetNext(new DoWhileStepHandler(this));
            _handler.SetNext(new ForStepHandler(this));
            _handler.SetNext(new SyntaxErrorHandler());
        }

        public Model.Steps.Step BuildStep(IStep step) {
            var stprog = CreateStep(step);
            stprog.Location = step.Location;
            return stprog;
        }

        Model.Steps.Step CreateStep(IStep node) {
            var step = _handler.Create(node);
            Location bgloc = node.Location;
            // When extensions are present, bgloc covers only the non-trivia children before the
            // first bg or repeat extension. The wrapped inner step gets that location instead of
            // the full statement's.
            if (node.Extensions.Any()) {
                var eles = node.Children.TakeWhile(o => (!(o is StepExtensionBg) && !(o is StepExtensionRepeat))).Where(o => !(o is Trivia));
                bgloc = eles.First().Location.Merge(eles.Last().Location);
            }

            foreach (var ex in node.Extensions) {
                if (ex is StepExtensionBg) {
                    // The first keyword is the bg name and the optional second is the check mode,
                    // which otherwise stays empty. A third or later argument reports E_ARG_LENGTH
                    // over the extra arguments plus a usage hint, and the step is still wrapped.
                    var tkns = ((StepExtensionBg)ex).Children.OfType<IKeywordToken>().ToList();
                    var bg = tkns[0].Name;
                    var checkmode = "";
                    if (tkns.Count == 2) {
                        checkmode = tkns[1].Name;
                    } else if (tkns.Count > 2) {
                        // 引数が２つまで
                        var location = tkns.Skip(2).First().Location.Merge(tkns.Last().Location);
                        ec.Add(location, QCodeErrorId.E_ARG_LENGTH);
                        ec.Add(((StepExtensionBg)ex).Location, QCodeInfoId.USAGE, "&[bg1,bg2]");
                    }
                    ((Model.Steps.Step)step).Location = bgloc;
                    step = new StepBgDecorator((Model.Steps.Step)step, bg, checkmode);
                } else if (ex is StepExtensionRepeat) {
                    // A StepSetMacro step gets no repeat wrapper. For other steps, a repeat
                    // extension with no number token is ignored.
                    if (!((step is StepSetMacro)))
                    {
                        //マクロ呼び出しは繰り返しEXTENSIONに対応
                        var t = ((StepExtensionRepeat)ex).Children.OfType<INumberToken>().FirstOrDefault();
                        if (t != null)
                        {
                            ((Model.Steps.Step)step).Location = bgloc;
                            step = new StepRepeatDecorator((Model.Steps.Step)step, t.Value);
                        }
                    }
                }
            }
            ((Model.Steps.Step)step).Location = node.Location;
            return (Model.Steps.Step)step;
        }

    }
}
