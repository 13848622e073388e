namespace Quaneno.QCode.Compiler.Preprocessor
{
    internal class NormalState : AbstractState
    {
        /// <summary>
        /// The base is given line number 1, so the bottom state of the preprocessor stack reports
        /// line 1.
        /// </summary>
        public NormalState()
            : base(1)
        { }
    }
}
