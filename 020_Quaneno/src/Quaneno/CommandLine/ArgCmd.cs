using System;

namespace Quaneno.CommandLine
{
    /// <summary>
    /// An argument command that hands its argument to an action.
    /// </summary>
    public class ArgCmd : ArgCommand
    {
        private readonly Action<string> _action;

        public ArgCmd(Action<string> action)
        {
            _action = action;
        }

        public override void Excute(string arg)
        {
            _action(arg);
        }
    }
}
