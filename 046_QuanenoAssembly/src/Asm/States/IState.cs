namespace Quaneno.Assembly.Asm.States
{
    /// <summary>
    /// One level of nested assembler state, such as a scope, macro or conditional, holding its own
    /// symbols.
    /// </summary>
    internal interface IState
    {
        int Id { get; }

        int Level { get; }

        IState Parent { get; }

        /// <summary>
        /// true when the state is skip instruction (but stay go deeper set).
        /// </summary>
        bool SkipInstruction { get; }

        /// <summary>
        /// CanAddSymbol is checked before AddSymbol, and AddSymbol returns false when the add is
        /// refused.
        /// </summary>
        bool CanAddSymbol(string name);

        bool AddSymbol(ISymbol symbol);

        bool IgnoreCase { get; }

        ISrcLoc StartLocation { get; }

        ISymbol ResolveSymbol(string name);

        void RemoveSymbol(string symbolName);

        /// <summary>
        /// Return broken state assert message.
        /// If status no broken ME assertion, return NONE;
        /// </summary>
        /// <returns>MessageCode</returns>
        MessageCode GetBrokenStateMessage();
    }
}
