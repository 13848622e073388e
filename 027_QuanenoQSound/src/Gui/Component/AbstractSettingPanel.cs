/*
 * Abstract ContextPanel for settings: subclasses keep a caller object and report success from
 * Excute.
 */
using System.Windows.Forms;
using Quaneno.SpiEncoder.Domain;

namespace Quaneno.QSound.Gui.Component
{
    abstract class AbstractSettingPanel : ContextPanel
    {
        protected object caller;

        public abstract bool Excute();
    }
}
