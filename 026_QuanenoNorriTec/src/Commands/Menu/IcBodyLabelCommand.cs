/*
 * Toolbar label command with no action. It is enabled and visible only while a project is open,
 * the same rule IcBodyCommand uses.
 */
using Quaneno.NorriTec.Services.Project;
using Quaneno.Gui.Forms;
using Quaneno.NorriTec.Core;
using System.Windows.Forms;
using Quaneno.NorriTec.Gui;
using static Quaneno.NorriTec.Gui.FormSingleton;

namespace Quaneno.NorriTec.Commands.Menu
{
    public class IcBodyLabelCommand : AbstractToolBarCommand
    {
        public override void Run()
        {
        }

        public override bool IsEnabled
        {
            get
            {
                if (!ProjectServices.IsNullProject)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// IsVisible uses the same test as IsEnabled, so with no project the label is hidden as
        /// well as disabled.
        /// </summary>
        public override bool IsVisible
        {
            get
            {
                if (!ProjectServices.IsNullProject)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
