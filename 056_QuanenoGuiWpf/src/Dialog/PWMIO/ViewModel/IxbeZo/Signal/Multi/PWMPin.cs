/*
 * Identifies a pin by port and number, with text forms and value equality.
 */
using System;
using Quaneno.Core;

namespace Quaneno.Gui.Wpf.Dialog.PWMIO.ViewModel.IxbeZo.Signal.Multi
{
    public class PWMPin
    {
        public MicronPort Port { get; set; }
        public int Feet { get; set; }

        public override string ToString()
        {
            return String.Format("{0}{1}", Port, Feet);
        }

        /// <summary>
        /// Only "F" is handled, giving the port and the number split by a dot. Any other format
        /// yields an empty string.
        /// </summary>
        public virtual string ToString(string format)
        {
            switch (format)
            {
                case "F":
                    return String.Format("{0}.{1}", this.Port, this.Feet);
                default:
                    return String.Empty;
            }
        }

        public override bool Equals(object obj)
        {
            if (obj is PWMPin item)
            {
                if (this.Port.Equals(item.Port))
                {
                    return this.Feet == item.Feet;
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            // The port's integer value goes in the upper 16 bits and Feet in the lower 16: port 3
            // with feet 5 gives 0x30005.
            return ((int)Port << 16) | Feet;
        }
    }
}
