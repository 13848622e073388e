/*
 * Base for assembler-time loops whose body is recorded like a macro. Expand asks the subclass
 * whether to run another pass, then expands the body. BreakException ends the whole loop, while
 * ContinueException ends only the current pass; both first pop state back to the macro expansion
 * and close its listing.
 */
using Quaneno.Assembly.Asm.NY45.Exceptions;
using Quaneno.Assembly.Asm.States;

namespace Quaneno.Assembly.Asm.NY45.States
{
    abstract class AbstractLoopState : MacroDefineState, ILoopState
    {
        /// <summary>
        /// Decremented before each pass, so at most 257 passes run before E00159 is reported and
        /// expansion stops.
        /// </summary>
        private int _maxRepeatTime = 257;

        protected AbstractLoopState(IState parent, ISrcLoc srcLoc) : base(parent, srcLoc)
        {
        }

        protected AbstractLoopState(MacroDefineState parent, ISrcLoc srcLoc) : base(parent, srcLoc)
        {
            // A loop nested in a macro definition shares the parent's macro, so its statements go
            // into that body.
            Macro = parent.Macro;
        }

        public void Expand(IAssemblingContext context)
        {
            while (GetExpandCondtion(context))
            {
                _maxRepeatTime--;
                try
                {
                    ExpandMacro(context);
                }
                catch (BreakException)
                {
                    context.PopStateToMacroExpansion();
                    context.ListingWriter.LeaveMacroExpand();
                    break;
                }
                catch (ContinueException)
                {
                    context.PopStateToMacroExpansion();
                    context.ListingWriter.LeaveMacroExpand();
                }
            }
        }

        private bool GetExpandCondtion(IAssemblingContext context)
        {
            if (_maxRepeatTime <= 0)
            {
                context.AddMessage(StartLocation, MessageCode.E00159);
                return false;
            }
            return ExpandCondtion(context);
        }

        public override MessageCode GetBrokenStateMessage()
        {
            return MessageCode.E11215;
        }

        protected abstract void ExpandMacro(IAssemblingContext context);

        protected abstract bool ExpandCondtion(IAssemblingContext context);
    }
}
