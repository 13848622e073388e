/*
 * Converts syntax steps into model steps through a chain of step-creation handlers. It then wraps
 * the result in background or repeat decorators for each step extension. Handlers for
 * conditionals, composites and loops get this builder, so they can call back into it for inner
 * steps.
 */
using System.Linq;
using Quaneno.QCode.Compiler.Builders;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Builders.StepCreators;
using Quaneno.QCode.Syntax;
using Quaneno.QCode.Syntax.Steps;
using Location = Quaneno.QCode.Syntax.Location;
using Quaneno.QCode.Compiler.NY45.Builders.LoopStepCreators;
using Quaneno.QCode.Compiler.NY45.Builders.SwitchCreators;

namespace Quaneno.QCode.Compiler.NY45.Builders
{
    class PathStepBuilder : IPathStepBuilder
    {
        private readonly StepCreateHandler _handler;
        IErrorCollect ec;
        public PathStepBuilder(IErrorCollect ec)
        {
            this.ec = ec;
            // Handlers are attached in this sequence after the command handler, ending with the
            // syntax-error handler.
            _handler = new CommandStepHandler(new NY45StepParameterPatternFactory());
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
            return CreateStep(step);
        }

        private Step CreateStep(IStep node)
        {
            IQCodeStep step = _handler.Create(node);
            var loc = node.Location;
            // With extensions present, the inner step's span is narrowed to the non-trivia
            // children before the first bg or repeat extension; First throws if there are none.
            if (node.Extensions.Any())
            {
                var tlist = node.Children.TakeWhile(o=> !(o is StepExtensionBg) && !(o is StepExtensionRepeat)).Where(o => !(o is Trivia));
                loc = tlist.First().Location.Merge(tlist.Last().Location);
            }
            foreach (var e in node.Extensions)
            {
                if (e is StepExtensionBg)
                {
                    // One keyword gives a single bg spec and two give a pair. For three or more,
                    // e.g. bg1,bg2,bg1, an InvalidBg error covers the third through last keyword,
                    // a hint shows the expected form, and no second spec is kept.
                    var klist = e.Children.OfType<IKeywordToken>().ToList();
                    var first = new Elements.BgSpecItem(klist[0].Location, klist[0].Name);
                    Elements.BgSpecItem second = null;
                    if (klist.Count == 2)
                    {
                        second = new Elements.BgSpecItem(klist[1].Location, klist[1].Name);
                    }else if(klist.Count > 2)
                    {
                        var loc_ = klist.Skip(2).First().Location.Merge(klist.Last().Location);
                        ec.Add(loc_, QCodeErrorId.InvalidBg);
                        ec.Add(e.Location, QCodeInfoId.ArrangeParameter, "&[bg1,bg2]");
                    }
                    var pair = new Elements.BgSpecPair(e.Location, first, second);
                    ((Step)step).Location = loc;
                    step = new StepBgDecorator((Step)step, new Elements.BgSpec(e.Location, pair));
                }else if(e is StepExtensionRepeat && !(step is StepSetMacro))
                {
                    var t = e.Children.OfType<INumberToken>().FirstOrDefault();
                    if(t != null)
                    {
                        ((Step)step).Location = loc;
                        step = new StepRepeatDecorator((Step)step, t.Value)
                        {
                            Location = e.Location,
                        };
                    }
                }
            }
            ((Step)step).Location = node.Location;
            // The outermost step, decorator or plain, is given the full node span, overwriting any
            // span set above.
            return (Step)step;
        }
    }
}
