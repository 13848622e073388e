/*
 * Builds the context menu that switches ruler units. RulerContextMenu asks UnitItemFactory for one
 * item per UnitType. Second, Time and Samples become HRulerItem, which reads and sets the owner's
 * HRulerMode; Percent and DB become VRulerItem, which does the same with VRulerMode. The owner
 * must be a DrawWavePanel, because both item types cast it in their constructors. Each item
 * recomputes its check mark on every paint, so the marks follow mode changes made anywhere else.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.Component.WaveComponent
{
    class RulerContextMenu : ContextMenuStrip
    {
        object owner;
        public RulerContextMenu(object owner, IEnumerable<UnitType> types)
        {
            this.owner = owner;
            this.RenderMode = ToolStripRenderMode.System;
            foreach (var entry in types)
            {
                this.Items.Add(UnitItemFactory.GetComponent(owner, entry));
            }
        }
    }
    class HRulerItem : ToolStripMenuItem
    {
        readonly UnitType type;
        readonly DrawWavePanel owner;
        public HRulerItem(object Owner, UnitType Type)
        {
            // The cast throws InvalidCastException if the owner is not a DrawWavePanel.
            this.owner = (DrawWavePanel)Owner;
            this.type = Type;
            this.Text = UnitItemFactory.GetString(Type);
            this.CheckOnClick = true;
            SetChecked();
        }
        void SetChecked()
        {
            this.Checked = owner.HRulerMode == UnitItemFactory.GetScaleMode(this.type);
        }
        protected override void OnClick(EventArgs e)
        {
            // CheckOnClick has already toggled Checked in base.OnClick. Checked is then re-derived
            // from the owner's mode on the next paint, so clicking the current choice does not
            // leave it unchecked.
            base.OnClick(e);
            owner.HRulerMode = UnitItemFactory.GetScaleMode(this.type);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Syncing before base.OnPaint draws the check mark from the owner's current mode
            // rather than a stale click toggle.
            this.SetChecked();
            base.OnPaint(e);
        }
    }
    class VRulerItem : ToolStripMenuItem
    {
       readonly UnitType type;
        readonly DrawWavePanel owner;
        public VRulerItem(object Owner, UnitType Type)
        {
            // The cast throws InvalidCastException if the owner is not a DrawWavePanel.
            this.owner = (DrawWavePanel)Owner;
            this.type = Type;
            this.Text = UnitItemFactory.GetString(Type);
            this.CheckOnClick = true;
            this.SetChecked();
        }
        void SetChecked()
        {
            this.Checked = owner.VRulerMode == UnitItemFactory.GetVRulerMode(this.type);
        }
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // As with the horizontal item, the toggle done by CheckOnClick is overridden by the
            // owner's mode on the next paint.
            owner.VRulerMode = UnitItemFactory.GetVRulerMode(this.type);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            this.SetChecked();
            base.OnPaint(e);
        }
    }
    class UnitItemFactory
    {
        /// <summary>
        /// GetString indexes this array by the numeric UnitType value. The label at position n
        /// belongs to the type whose value is n.
        /// </summary>
        static readonly string[] context = new string[]
        { 
            "Second",
            "Time",
            "Samples",
            "Percentage",
            "dB"
        };
        /// <summary>
        /// Types other than the five listed produce null.
        /// </summary>
        public static ToolStripMenuItem GetComponent(object owner, UnitType Type)
        {
            switch (Type)
            {
                case UnitType.Second:
                case UnitType.Time:
                case UnitType.Samples:
                    return new HRulerItem(owner, Type);
                case UnitType.Percent:
                case UnitType.DB:
                    return new VRulerItem(owner, Type);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Second and every type not listed map to HorizontalRulerMode.Second.
        /// </summary>
        public static HorizontalRulerMode GetScaleMode(UnitType Type)
        {
            switch (Type)
            {
                case UnitType.Time:
                    return HorizontalRulerMode.Time;
                case UnitType.Samples:
                    return HorizontalRulerMode.Sample;
                default:
                    return HorizontalRulerMode.Second;
            }
        }
        /// <summary>
        /// Only Percent maps to Percentage; DB and every other type map to DB.
        /// </summary>
        public static VerticalRulerMode GetVRulerMode(UnitType Type)
        {
            switch (Type)
            {
                case UnitType.Percent:
                    return VerticalRulerMode.Percentage;
                case UnitType.DB:
                default:
                    return VerticalRulerMode.DB;
            }
        }
        public static string GetString(UnitType Type)
        {
            // An out-of-range type yields an empty label instead of an exception.
            if (context.Length > (int)Type)
            {
                return context[(int)Type];
            }
            return string.Empty;
        }
    }
}
