/*
 * Handler type that receives a horizontal scale's new start value.
 */
using System;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    public delegate void HorizontalScaleStartValueChangedEventHandler(Double StartValue);
}
