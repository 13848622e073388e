namespace Quaneno.CommandLine
{
    /// <summary>
    /// A command that takes no argument: an argument given after its option is not its own.
    /// </summary>
    public abstract class SimpleCommand : IClCommand
    {
        public void Excute(string arg)
        {
            Excute();
        }

        /// <summary>
        /// Excute the command
        /// </summary>
        protected abstract void Excute();

        public bool NeedExtraArg()
        {
            return false;
        }
    }
}
