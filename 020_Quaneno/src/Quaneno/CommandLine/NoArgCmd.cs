namespace Quaneno.CommandLine
{
    /// <summary>
    /// A command without argument that runs an action.
    /// </summary>
    public class NoArgCmd : SimpleCommand
    {
        private readonly System.Action _action;

        public NoArgCmd(System.Action action)
        {
            _action = action;
        }

        protected override void Excute()
        {
            _action();
        }
    }
}
