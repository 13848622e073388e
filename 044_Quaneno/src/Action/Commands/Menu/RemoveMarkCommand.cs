namespace Quaneno.Action.Commands.Menu
{
    /// <summary>
    /// 删除锚定命令。
    /// </summary>
    public class RemoveMarkCommand : AbstractMenuCommand
    {
        /// <summary>
        /// 运行处理。
        /// </summary>
        public override void Run()
        {
        }

        /// <summary>
        /// 是否可用。
        /// </summary>
        public override bool IsEnabled
        {
            // Always disabled, and running it has no effect.
            get { return false; }
        }
    }
}
