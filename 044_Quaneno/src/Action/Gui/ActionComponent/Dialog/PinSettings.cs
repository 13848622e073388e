/*
 * Holds a read-only flag and red, green and blue pin strings, all starting false or empty.
 */
using System;

namespace Quaneno.Action.Gui.ActionComponent.Dialog
{
    public class PinSettings
    {
        public bool ReadOnly { get; set; } = false;
        public string RedPin { get; set; } = "";
        public string GreenPin { get; set; } = "";
        public string BluePin { get; set; } = "";

        public PinSettings()
        {
        }
    }
}
