using System;

namespace Quaneno.Action.Gui.ActionComponent.ColorPreviewBar
{
  /// <summary>
  /// 色彩預覽控制項取得位置偏移事件處理常式
  /// </summary>
  /// <param name="X"></param>
  /// <returns></returns>
  public delegate Double ColorPreviewControlGetOffsetEventHandler(Single X);
}
