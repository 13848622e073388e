namespace Quaneno.Tools.DALSAFEN_NX1
{
    /// <summary>
    /// The tool of the make run that reported a message.
    /// </summary>
    public enum NDS32MsgSource
    {
        Compiler,
        Linker,
    }
}
