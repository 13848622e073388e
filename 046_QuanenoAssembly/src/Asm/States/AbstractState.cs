namespace Quaneno.Assembly.Asm.States
{
    /// <summary>
    /// Base of the nested states: each one gets a new id, sits one level above its parent and, by
    /// default, hands every symbol operation to the parent, so the symbols end up in the global
    /// state.
    /// </summary>
    internal abstract class AbstractState : IState
    {
        protected AbstractState(IState parent, ISrcLoc srcLoc)
        {
            Parent = parent;
            StartLocation = srcLoc;
            Id = StateIdTracker.GetNextId();
            Level = parent.Level + 1;
        }

        public int Id { get; }

        public int Level { get; }

        public IState Parent { get; }

        public abstract bool SkipInstruction { get; }

        public bool IgnoreCase => Parent.IgnoreCase;

        /// <summary>
        /// Where the state was opened, e.g. the line of the .if or the macro call.
        /// </summary>
        public ISrcLoc StartLocation { get; }

        public virtual bool CanAddSymbol(string name)
        {
            return Parent.CanAddSymbol(name);
        }

        public virtual bool AddSymbol(ISymbol symbol)
        {
            return Parent.AddSymbol(symbol);
        }

        public virtual ISymbol ResolveSymbol(string name)
        {
            return Parent.ResolveSymbol(name);
        }

        public virtual void RemoveSymbol(string symbolName)
        {
            Parent.RemoveSymbol(symbolName);
        }

        public abstract MessageCode GetBrokenStateMessage();
    }
}
