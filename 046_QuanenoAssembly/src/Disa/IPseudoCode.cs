namespace Quaneno.Assembly.Disa
{
    /// <summary>
    /// A line that an analyzer adds to the listing after an instruction, such as a comment on what
    /// a run of instructions does. It has no address and no bytes of its own.
    /// </summary>
    internal interface IPseudoCode : IDisaDataImp
    {
    }
}
