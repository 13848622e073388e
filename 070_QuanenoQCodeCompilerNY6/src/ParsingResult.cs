namespace Quaneno.QCode.Compiler.NY6
{
    /// <summary>
    /// Outcome of parsing and checking one script, with the build environment it ran in.
    /// </summary>
    internal class ParsingResult : Quaneno.QCode.Compiler.ParsingResult
    {
        public BuildEnvironment Context { get; set; }
    }
}
