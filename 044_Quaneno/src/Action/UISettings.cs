/*
 * Keeps the state of the switch-action edit window: the chosen edit interface, mode, section type
 * and node type, plus separate status for the single-channel and multi-channel interfaces, each
 * with a cursor offset and a selected range. UISettings and SwitchActionEditWindowStatus create
 * their nested status objects in their constructors, so these objects are not null right after
 * construction. The channel, channel list, range and audio file start null.
 */
using System.Collections.Generic;

namespace Quaneno.Action
{
    public class SingleEditInterfaceStatus
    {
        public double CursorLineoffset { get; set; }

        public Gui.ActionComponent.Range SelectedRange { get; set; }
        public Core.IChannel Channel { get; set; }
    }

    public class MultiEditInterfaceStatus
    {
        public double CursorLineoffset { get; set; }
        public Gui.ActionComponent.Range SelectedRange { get; set; }
        public List<Core.IChannel> Channels { get; set; }
        public Core.IAudioFile AudioFile { get; set; }
    }

    public class SwitchActionEditWindowStatus
    {
        /// <summary>
        /// The defaults are the Single interface, Section mode, Replace section type and Line node
        /// type.
        /// </summary>
        public Gui.ActionComponent.EditInterface EditInterface { get; set; } = Gui.ActionComponent.EditInterface.Single;
        public Gui.ActionComponent.EditMode EditMode { get; set; } = Gui.ActionComponent.EditMode.Section;
        public Gui.ActionComponent.EditSectionType EditSectionType { get; set; } = Gui.ActionComponent.EditSectionType.Replace;
        public Gui.ActionComponent.EditNodeType EditNodeType { get; set; } = Gui.ActionComponent.EditNodeType.Line;
        public SwitchActionEditWindowStatus()
        {
            Single = new SingleEditInterfaceStatus();
            Multi = new MultiEditInterfaceStatus();
        }
        public SingleEditInterfaceStatus Single { get; set; }
        public MultiEditInterfaceStatus Multi { get; set; }
    }

    public class UISettings
    {
        public UISettings()
        {
            SwitchActionEditWindowStatus = new SwitchActionEditWindowStatus();
        }
        public SwitchActionEditWindowStatus SwitchActionEditWindowStatus { get; set; }
    }
}
