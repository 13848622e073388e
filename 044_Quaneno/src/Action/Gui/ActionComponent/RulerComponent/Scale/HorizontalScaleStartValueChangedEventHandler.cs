using System;

namespace Quaneno.Action.Gui.ActionComponent.RulerComponent.Scale
{
  /// <summary>
  /// 水平刻度上的值改變事件處裡常式
  /// </summary>
  /// <param name="StartValue"></param>
  public delegate void HorizontalScaleStartValueChangedEventHandler(Double StartValue);
}
