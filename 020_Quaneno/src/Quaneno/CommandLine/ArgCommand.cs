namespace Quaneno.CommandLine
{
    /// <summary>
    /// A command that takes the argument that follows its option (null when none follows).
    /// </summary>
    public abstract class ArgCommand : IClCommand
    {
        public abstract void Excute(string arg);

        public bool NeedExtraArg()
        {
            return true;
        }
    }
}
