using System.Linq;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY6.Builders.LoopStepCreators;
using Quaneno.QCode.Compiler.NY6.Builders.StepCreators;
using Quaneno.QCode.Compiler.NY6.Builders.SwitchCreators;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.QCode.Compiler.NY6.Model.Steps;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;

namespace Quaneno.QCode.Compiler.NY6.Builders
{
    /// <summary>
    /// Turns syntax steps into NY6 model steps through a chain of creators, wrapping them in
    /// background and repeat decorators.
    /// </summary>
    internal class PathStepBuilder : IPathStepBuilder
    {
        private readonly StepCreateHandler _handler;

        private readonly IErrorCollect ec;

        public PathStepBuilder(IErrorCollect ec)
        {
            this.ec = ec;
            // The first handler in the chain that accepts a node creates the step; the
            // syntax-error handler is last, so it sees only what no other handler took. The
            // handlers given this builder build nested bodies through the same chain.
            _handler = new CommandStepHandler(new StepParameterPatternFactory());
            _handler.SetNext(new UnknownCommandHandler());
            _handler.SetNext(new VarAssignStepHandler());
            _handler.SetNext(new StepUnaryOperatorHandler());
            _handler.SetNext(new SwitchStepHandler());
            _handler.SetNext(new ConditionalStepHandler(this));
            _handler.SetNext(new CompositeStepHandler(this));
            _handler.SetNext(new WhileStepHandler(this));
            _handler.SetNext(new DoWhileStepHandler(this));
            _handler.SetNext(new ForStepHandler(this));
            _handler.SetNext(new SyntaxErrorHandler());
        }

        public Step BuildStep(IStep step)
        {
            return CreateStep(step);
        }

        private Step CreateStep(IStep node)
        {
            var step = (Step)_handler.Create(node);
            var loc = node.Location;

            // With extensions present, the inner step spans only its own tokens before the first
            // bg or repeat extension, without trivia.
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
                    {
                        bg2 = new BgSpecItem(ks[1].Location, ks[1].Name);
                    }
                    else if (ks.Count > 2)
                    {
                        // Keywords from the third on are a syntax error; only the first is used.
                        var sl = ks.Skip(2).First().Location.Merge(ks.Last().Location);
                        ec.Add(sl, QCodeErrorId.SyntaxError);
                        ec.Add(ext.Location, QCodeInfoId.Quote, @"&[bg1,bg2]");
                    }
                    step.Location = loc;
                    // Decorators wrap in extension order, so a later extension wraps the result of
                    // an earlier one.
                    step = new StepBgDecorator(step, new BgSpec(ext.Location, new BgSpecPair(ext.Location, bg1, bg2)));
                }
                else if (ext is StepExtensionRepeat)
                {
                    // A repeat set repeats itself, and a repeat without a number is ignored.
                    if (step is StepRepeatSet) continue;
                    var repeatCount = ext.Children.OfType<INumberToken>().FirstOrDefault();
                    if (repeatCount == null) continue;
                    step.Location = loc;
                    step = new StepRepeatDecorator(step, repeatCount.Value);
                }
            }

            // The outermost step always carries the full node location, extensions included.
            step.Location = node.Location;
            return step;
        }
    }
}
