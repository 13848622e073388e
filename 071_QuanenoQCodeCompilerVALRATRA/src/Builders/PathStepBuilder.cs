/*
 * Converts syntax steps into model steps. A handler chain makes the core step, and then each
 * background or repeat extension on the step wraps it in a decorator. Extensions are applied in
 * the order they appear, so the last one is the outermost wrapper. Syntax errors in extensions go
 * to the error collector given at construction.
 */
using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.VALRATRA.Builders.StepCreators;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Quaneno.QCode.Compiler.VALRATRA.Builders.SwitchCreators;
using Quaneno.QCode.Compiler.VALRATRA.Builders.LoopStepCreators;

namespace Quaneno.QCode.Compiler.VALRATRA.Builders
{
    internal class PathStepBuilder : IPathStepBuilder
    {
        private readonly StepCreateHandler _handler;

        IErrorCollect ec;

        public PathStepBuilder(IErrorCollect ec)
        {
            this.ec = ec;
            // Handlers are registered in this order, ending with SyntaxErrorHandler; the
            // conditional, composite and loop handlers receive this builder itself.
            _handler = new CommandStepHandler(new NY7StepParameterPatternFactory());
            _handler.SetNext(new DirectPlayCommandHandler());
            _handler.SetNext(new UnknownCommandHandler());
            _handler.SetNext(new VarAssignStepHandler());
            _handler.SetNext(new StepUnaryOperatorHandler());
            _handler.SetNext(new SwitchStepHandler());
            _handler.SetNext(new ConditionalStepHandler(this));
            _handler.SetNext(new CompositeStepHandler(this));
            _handler.SetNext(new WhileStepHandler(this));
            _handler.SetNext(new DoWhileStepHandler(this));
            _handler.SetNext(new SyntaxErrorHandler());
        }

        public Step BuildStep(IStep step)
        {
            var n = CreateStep(step);
            n.Location = step.Location;
            return n;
        }

        private Step CreateStep(IStep node)
        {
            var step = (Step)_handler.Create(node);
            var loc = node.Location;

            if (node.Extensions.Any())
            {
                // The core span covers the non-trivia children that come before the first
                // extension, so a wrapped inner step points at its own text rather than at the
                // extension syntax.
                var r = node.Children.TakeWhile(o => !(o is StepExtensionBg) && !(o is StepExtensionRepeat))
                  .Where(o => !(o is Trivia));
                loc = r.First().Location.Merge(r.Last().Location);
            }

            foreach (var ext in node.Extensions)
            {
                if (ext is StepExtensionBg)
                {
                    var ks = ext.Children.OfType<IKeywordToken>().ToList();
                    QCode.Compiler.VALRATRA.Model.BgSpecItem bg1 = new BgSpecItem(ks[0].Location, ks[0].Name);
                    QCode.Compiler.VALRATRA.Model.BgSpecItem bg2 = null;
                    if (ks.Count == 2)
                        bg2 = new BgSpecItem(ks[1].Location, ks[1].Name);
                    else if (ks.Count > 2)
                    {
                        // With more than two keywords, for example three, the third through the
                        // last are flagged and a quote shows the expected form; the pair keeps bg1
                        // and leaves bg2 null.
                        var sl = ks.Skip(2).First().Location.Merge(ks.Last().Location);
                        ec.Add(sl, QCodeErrorId.SyntaxError);
                        ec.Add(ext.Location, QCodeInfoId.Quote, @"&[bg1,bg2]");
                    }
                    var fore = new BgSpecPair(ext.Location, bg1, bg2);
                    step.Location = loc;
                    step = new StepBgDecorator(step, new BgSpec(ext.Location, fore));
                }
                else if (ext is StepExtensionRepeat)
                {
                    // This tests the current step, which an earlier extension may already have
                    // wrapped; a repeat without a number token is ignored.
                    if (step is StepRepeatSet) continue;
                    var repeatCount = ext.Children.OfType<INumberToken>().FirstOrDefault();
                    if (repeatCount == null) continue;
                    step.Location = loc;
                    step = new StepRepeatDecorator(step, repeatCount.Value);
                }
            }

            // The outermost step ends up spanning the whole syntax node, extensions included,
            // while wrapped inner steps keep the core span.
            step.Location = node.Location;
            return step;
        }
    }
}
