/*
 * Adapts the A053E option page for a smaller pin set. After the base load it turns off LVR
 * register control and drops the last three rows of the IO grid. It also limits the sink columns
 * to certain pins, and clicks on a "Small" sink cell act only on rows that show one of those
 * columns.
 */
namespace Quaneno.Chips.Gui.MaskOptionWindows.HWOptionsNY8.ViewModel
{
    using System.Collections.Generic;
    using System.Windows;

    using Microns;
    using Model;
    using Quaneno.Core;

    public class HwOptionNy8A052EViewModel : HwOptionNy8A053EViewModel
    {
        public HwOptionNy8A052EViewModel(IMicronMaskRom maskRom, MaskOptionWindowConfig config, bool isEngineerMode = false, bool isQuanenoEngineerMode = false)
            : base(maskRom, config, isEngineerMode, isQuanenoEngineerMode)
        {
        }

        protected override void Load(string filePath)
        {
            base.Load(filePath);
            LvrVm.SupportRegisterControl = false;
        }

        protected override void CreateIoModelGroup(NY8MaskRom maskRom)
        {
            base.CreateIoModelGroup(maskRom);
            // Removes three rows from the end of the group the base just built, so the base must
            // build at least three.
            for (int i = 0; i < 3; i++)
            {
                IoModelGroup.RemoveAt(IoModelGroup.Count - 1);
            }
        }

        protected override void CustomLoadIoModel(IoModel model, NY8MicronPin pin, List<MicronPinFunction> functionList)
        {
            // Hides the sink column first, so that among the pins this method sees only PB.3 shows
            // it.
            model.SinkVisibility = Visibility.Collapsed;
            if ((pin.Port == MicronPort.PortB) && (pin.Feet == 3))
            {
                model.SinkVisibility = Visibility.Visible;
            }

            // Shows the sink-drive column for PA.4, PA.5, PB.0, PB.1 and PB.2; other pins keep
            // whatever visibility the model already had.
            if (((pin.Port == MicronPort.PortA) && ((pin.Feet == 4) || (pin.Feet == 5))) || ((pin.Port == MicronPort.PortB) && (pin.Feet == 0 || pin.Feet == 1 || pin.Feet == 2)))
            {
                model.SinkDriveVisibility = Visibility.Visible;
            }
        }

        protected override void CustomCellChanged(IoModel item, object header)
        {
            if (header.ToString().StartsWith("Small"))
            {
                // A row showing neither sink column ignores the click, so its sink type stays
                // unchanged.
                if (item.SinkVisibility != Visibility.Visible && item.SinkDriveVisibility != Visibility.Visible)
                {
                    return;
                }

                // Toggles between None and Small3; Small and Small3 become None, any other
                // sink type becomes Small3.
                item.SinkType = (item.SinkType == SinkType.Small || item.SinkType == SinkType.Small3) ? SinkType.None : SinkType.Small3;
            }
        }
    }
}
