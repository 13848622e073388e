using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.IxbeZo.Builders.LoopStepCreators;
using Quaneno.QCode.Compiler.IxbeZo.Builders.StepCreators;
using Quaneno.QCode.Compiler.IxbeZo.Model;
using Quaneno.QCode.Compiler.IxbeZo.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.IxbeZo.Builders
{
    /// <summary>
    /// Turns the syntax steps of the path sections into model steps through a chain of handlers,
    /// then wraps a step in its background and repeat extensions.
    /// </summary>
    internal class PathStepBuilder : IPathStepBuilder
    {
        private readonly StepCreateHandler _handler;

        IErrorCollect ec;

        public PathStepBuilder(IErrorCollect ec)
        {
            this.ec = ec;
            // The syntax error handler comes last and takes every node the others left.
            _handler = new CommandStepHandler(new IxbeZoStepParameterPatternFactory());
            _handler.SetNext(new UnknownCommandHandler());
            _handler.SetNext(new VarAssignStepHandler());
            _handler.SetNext(new StepUnaryOperatorHandler());
            _handler.SetNext(new ConditionalStepHandler(this));
            _handler.SetNext(new CompositeStepHandler(this));
            _handler.SetNext(new WhileStepHandler(this));
            _handler.SetNext(new DoWhileStepHandler(this));
            _handler.SetNext(new ForStepHandler(this));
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

            // With extensions, the inner step spans only its own tokens before the first bg or
            // repeat extension.
            if (node.Extensions.Any())
            {
                var r = node.Children.TakeWhile(o => !(o is StepExtensionBg) && !(o is StepExtensionRepeat))
                  .Where(o => !(o is Trivia));
                loc = r.First().Location.Merge(r.Last().Location);
            }

            foreach (var ext in node.Extensions)
            {
                if (ext is StepExtensionBg)
                {
                    var ks = ext.Children.OfType<IKeywordToken>().ToList();
                    var bg1 = new BgSpecItem(ks[0].Location, ks[0].Name);
                    BgSpecItem bg2 = null;
                    if (ks.Count == 2)
                        bg2 = new BgSpecItem(ks[1].Location, ks[1].Name);
                    else if (ks.Count > 2)
                    {
                        // More than two bg keywords: the rest are a syntax error.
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
                    // A repeat set repeats itself; a repeat without a number is ignored.
                    if (step is StepRepeatSet) continue;
                    var repeatCount = ext.Children.OfType<INumberToken>().FirstOrDefault();
                    if (repeatCount == null) continue;
                    step.Location = loc;
                    step = new StepRepeatDecorator(step, repeatCount.Value);
                }
            }

            step.Location = node.Location;
            return step;
        }
    }
}
