namespace Quaneno.Action.Commands.Menu
{
    /// <summary>
    /// 删除操作锚定命令。
    /// </summary>
    public class RemoveActionMarkCommand : AbstractMenuCommand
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
            // Enabled, but running it has no effect.
            get { return true; }
        }
    }
}
