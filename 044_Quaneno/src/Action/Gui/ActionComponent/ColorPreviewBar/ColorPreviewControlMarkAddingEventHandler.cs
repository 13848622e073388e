using System;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
  /// <summary>
  /// 色彩預覽控制器標記元件事件處理常式
  /// </summary>
  /// <param name="X"></param>
  /// <returns></returns>
  public delegate Boolean ColorPreviewControlMarkAddingEventHandler(Single X);
}
