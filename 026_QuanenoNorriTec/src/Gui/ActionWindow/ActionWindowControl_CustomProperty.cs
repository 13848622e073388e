/*
 * Exposes the control's state as properties, most of them passed straight through to
 * actionChannelGroup, hRulerProperties or sectionData; CanUndo and CanRedo read actionRecorder,
 * and CanQColor runs the check in CheckQColor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Quaneno.Action.Core;
using Quaneno.Action.Gui.ActionComponent;
using Quaneno.Action.Gui.ActionComponent.Dialog;

namespace Quaneno.NorriTec.Gui.ActionWindow
{
    partial class ActionWindowControl
    {
        /// <summary>
        /// True when actionRecorder has a step to undo; Undo and Redo return true either way, so
        /// callers test these first.
        /// </summary>
        public bool CanUndo
        {
            get { return actionRecorder.CanUndo; }
        }

        public bool CanRedo
        {
            get { return actionRecorder.CanRedo; }
        }

        /// <summary>
        /// Overridden to report whether the channel group has focus rather than this panel.
        /// </summary>
        public override bool Focused
        {
            get
            {
                return actionChannelGroup.Focused;
            }
        }

        /// <summary>
        /// Returns the section's own list, not a copy; a loaded section is required.
        /// </summary>
        public List<IChannel> Channels
        {
            get { return sectionData.Channels; }
        }

        public IChannel SelectedChannel
        {
            get
            {
                return actionChannelGroup.SelectedChannel;
            }
        }

        public List<IChannel> SelectedChannels
        {
            get
            {
                return actionChannelGroup.SelectedChannels;
            }
        }

        /// <summary>
        /// Mode of the channel group; Delete handling and CheckQColor act only in Normal mode.
        /// </summary>
        public ChannelMode OperatingMode
        {
            get
            {
                return actionChannelGroup.OperatingMode;
            }
            set
            {
                actionChannelGroup.OperatingMode = value;
            }
        }

        public bool OptimizeView
        {
            get
            {
                return actionChannelGroup.OptimizeView;
            }
            set
            {
                actionChannelGroup.OptimizeView = value;
            }
        }

        public bool CanEdited
        {
            get
            {
                return actionChannelGroup.CanEdited;
            }
        }

        /// <summary>
        /// True only with a selection in Normal mode and at least three enabled channels, which
        /// DrawQColor needs to fill the red, green and blue pins.
        /// </summary>
        public bool CanQColor
        {
            get
            {
                return CheckQColor();
            }
        }

        public bool CanZoomIn
        {
            get
            {
                return actionChannelGroup.CanZoomIn;
            }
        }

        public bool CanZoomOut
        {
            get
            {
                return actionChannelGroup.CanZoomOut;
            }
        }

        public Quaneno.Action.Core.NodeType NodeType
        {
            get
            {
                return actionChannelGroup.NodeType;
            }
            set
            {
                actionChannelGroup.NodeType = value;
            }
        }

        public Quaneno.Action.Gui.ActionComponent.Range SelectedRange
        {
            get
            {
                return actionChannelGroup.SelectedRange;
            }
        }

        public bool HasSelectedRange
        {
            get
            {
                return actionChannelGroup.HasSelectedRange;
            }
        }

        public double CursorLineOffset
        {
            get
            {
                return actionChannelGroup.CursorLineOffset;
            }
        }

        public Coordinates CurrentLocation
        {
            get
            {
                return actionChannelGroup.CurrentLocation;
            }
        }

        /// <summary>
        /// The length shown by the scale, MaximunValue; Paste, Cut and undo in Insert mode change
        /// it directly.
        /// </summary>
        public double SignalLength
        {
            get
            {
                return hRulerProperties.MaximunValue;
            }
        }

        public string SectionName
        {
            get
            {
                return sectionData.Name;
            }
            set
            {
                sectionData.Name = value;
            }
        }

        /// <summary>
        /// Replace or Insert; in Paste and Cut only Insert changes MaximunValue, and Delete draws
        /// level 0 in Replace but cuts in Insert.
        /// </summary>
        public PasteType PasteMethod
        {
            get
            {
                return actionChannelGroup.PasteMethod;
            }
            set
            {
                actionChannelGroup.PasteMethod = value;
            }
        }

        /// <summary>
        /// Current zoom ratio, 1 for the full-length view; 0 when no scale exists.
        /// </summary>
        public double ZoomRatio
        {
            get
            {
                if (hRulerProperties != null)
                    return hRulerProperties.CurrentRatio;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Channel list last copied, cut or pasted.
        /// </summary>
        public List<IChannel> SelectedNodes
        {
            get { return selectedNodes; }
        }

        private ContextMenuStrip popMenu;
        /// <summary>
        /// Keeps the menu in popMenu and hands it to the channel group; the base property is not
        /// set.
        /// </summary>
        public override ContextMenuStrip ContextMenuStrip
        {
            get
            {
                return popMenu;
            }
            set
            {
                popMenu = value;
                actionChannelGroup.SetContextMenuStrip(popMenu);
            }
        }

        private QColorDialogSettings qColorDialogSettings;

        /// <summary>
        /// Time step of the horizontal axis; positions and lengths are rounded to multiples of it.
        /// </summary>
        public double HorizontalTimeBase
        {
            get
            {
                return hRulerProperties.TimeBase;
            }
            set
            {
                hRulerProperties.TimeBase = value;
            }
        }

        /// <summary>
        /// Vertical time base, 1 until set; the setter pushes it to the group, and AddChannel
        /// passes it on when a channel is added.
        /// </summary>
        private double verticalTimeBase = 1;

        public double VerticalTimeBase
        {
            get
            {
                return verticalTimeBase;
            }
            set
            {
                verticalTimeBase = value;
                SetVertivalScaleTimeBase(verticalTimeBase);
            }
        }

        /// <summary>
        /// True when the group is in MultiSelected mode; false without a group.
        /// </summary>
        public bool IsMultiSelected
        {
            get
            {
                if (actionChannelGroup != null)
                {
                    if (actionChannelGroup.SelectedMode == SelectedMode.MultiSelected)
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Mute state of the section, false when none is loaded.
        /// </summary>
        public bool IsMute
        {
            get
            {
                if (sectionData != null)
                    return sectionData.IsMute;
                else
                    return false;
            }
        }
    }
}
