namespace Quaneno.Assembly.Asm.States
{
    /// <summary>
    /// Marks the start of a source file (the main file or an include) on the state stack, so the
    /// states left open at the end of the file can be found and reported.
    /// </summary>
    internal class FileState : AbstractState
    {
        private readonly bool _skip;

        public FileState(ISrcLoc srcLoc, string fileName, IState parent)
            : base(parent, srcLoc)
        {
            FileName = fileName;
            _skip = parent.SkipInstruction;
        }

        public string FileName { get; }

        public override bool SkipInstruction => _skip;

        public override MessageCode GetBrokenStateMessage() => MessageCode.NoError;
    }
}
