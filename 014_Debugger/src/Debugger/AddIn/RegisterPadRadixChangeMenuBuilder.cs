/*
 * Builds the Hex/Dec/Bin radix submenu for the register pad and checks the item that matches the
 * pad's RadixSelection of 0, 1 or 2. Each item keeps its own index. When clicked, an item looks
 * the pad up again, stores the index in RadixSelection and refreshes the pad, so the pad holds the
 * only radix state. IsAlwaysNeedUpdate starts false here, unlike in the breakpoints pad's builder.
 */
using Miviria.Core;
using Miviria.Core.WinForms;
using Miviria.ValneBex;
using Miviria.ValneBex.Gui;
using Miviria.ValneBex.Gui.Pads;
using System;
using System.Windows.Forms;

namespace Debugger.AddIn
{
	public class RegisterPadRadixChangeMenuBuilder : ISubmenuBuilder
	{
        public RegisterPadRadixChangeMenuBuilder ()
        {
            IsAlwaysNeedUpdate = false;
        }

        #region ISubmenuBuilder implementation

        public bool IsAlwaysNeedUpdate { get; set; }
        
        /// <summary>
        /// The three items are created before the pad lookup, but null is returned instead of them
        /// when no register pad is registered.
        /// </summary>
        public ToolStripItem[] BuildSubmenu (Codon codon, object owner)
        {
            // Define the new menu based on the radix values
            ToolStripItem[] menu = new ToolStripItem[3];

            // Hex
            MenuCheckBox hexMenuItem = new RadixMenuItem ("Hex", 0);
            menu[0] = hexMenuItem;

            // Dec
            MenuCheckBox decMenuItem = new RadixMenuItem ("Dec", 1);
            menu[1] = decMenuItem;

            // Bin
            MenuCheckBox binMenuItem = new RadixMenuItem ("Bin", 2);
            menu[2] = binMenuItem;

            //Display the radix selection
            PadDescriptor pad = PadDescriptorGetter.GetPadDescriptor (typeof (RegisterPad));
            if (pad == null)
            {
                return null;
            }

            RegisterPad regPad = (RegisterPad)pad.PadContent;

            // A RadixSelection outside 0 to 2 matches no case, so no item is set checked here.
            switch(regPad.RadixSelection)
            {
                case 0:
                    hexMenuItem.Checked = true;
                    decMenuItem.Checked = false;
                    binMenuItem.Checked = false;
                    break;
                case 1:
                    hexMenuItem.Checked = false;
                    decMenuItem.Checked = true;
                    binMenuItem.Checked = false;
                    break;
                case 2:
                    hexMenuItem.Checked = false;
                    decMenuItem.Checked = false;
                    binMenuItem.Checked = true;
                    break;
            }
            
            return menu;
        }

        #endregion

        #region Static Classes and Methods

        #region PadDescriptorGetter

        /// <summary>
        /// Returns the workbench's descriptor for the given pad type, or null when it has none.
        /// Both branches pass on the same value.
        /// </summary>
        internal static class PadDescriptorGetter
        {
            public static PadDescriptor GetPadDescriptor (Type type)
            {
                PadDescriptor desc = WorkbenchSingleton.Workbench.GetPad (type);
                if (desc != null)
                {
                    return desc;
                }
                return null;
            }
        }

        #endregion

        #region RadixMenuItem

        /// <summary>
        /// A check item bound to one radix index, which is fixed when the item is constructed.
        /// </summary>
        internal class RadixMenuItem : MenuCheckBox
	    {
            private readonly int _radixIndex;

            public RadixMenuItem (string title, int radixIndex) : base (title)
            {
                _radixIndex = radixIndex;
            }

            /// <summary>
            /// The register pad is found at click time rather than held by reference, and the click
            /// does nothing if the pad is missing.
            /// </summary>
            protected override void OnClick (EventArgs e)
            {
                PadDescriptor pad = PadDescriptorGetter.GetPadDescriptor (typeof (RegisterPad));
                if (pad == null)
                {
                    return;
                }

                RegisterPad regPad = (RegisterPad)pad.PadContent;
                regPad.RadixSelection = _radixIndex;

                // The index is stored before RefreshPad is called, so the refresh sees the new
                // selection.
                regPad.RefreshPad ();
            }
	    }
        #endregion

        #endregion
	}
}
