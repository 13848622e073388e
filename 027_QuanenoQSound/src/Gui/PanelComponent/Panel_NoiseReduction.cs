/*
 * Shows the noise settings: a reduction type combobox, a QBass checkbox, and track bars for
 * reduction and suppression. Each control takes its starting value from
 * ImproveSoundService.CurrentItem when the panel is built. The type box and the QBass box each
 * hold a command fetched by name from CommandFactory, and run it when their value changes. The
 * public properties read and write the controls directly. Positions are assigned in OnLoad.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Quaneno.Audio.Encode;
using Quaneno.QSound.Command;
using Quaneno.QSound.Service;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Collection;

namespace Quaneno.QSound.Gui.PanelComponent
{
    /// <summary>
    /// 噪音控制责任面板
    /// </summary>
    class Panel_NoiseReduction : ContextPanel
    {
        private QBassComponent QBassCtrl { get; } = new QBassComponent();
        /// <summary>
        /// These initializers read CurrentItem once, when the panel is constructed; later changes
        /// to CurrentItem are not reflected unless the properties are set again.
        /// </summary>
        private ReductionTypeComponent type { get; } = new ReductionTypeComponent((int)ImproveSoundService.CurrentItem.Noise.ReductionType);
        /// <summary>
        /// Both tracks span 10 to -10; only Reduction gets a tick frequency (5), set in the
        /// constructor.
        /// </summary>
        private TrackComponent susparation { get; } = new TrackComponent("NoiseSuppressionCommand", 10, -10, ImproveSoundService.CurrentItem.Noise.Suspression);
        private TrackComponent Reduction { get; } = new TrackComponent("ConfigureCommand_NoiseReduction", 10, -10, ImproveSoundService.CurrentItem.Noise.Reduction);
        


        /// <summary>
        /// 类型
        /// 降噪
        /// 封阻
        /// qBase
        /// </summary>
        public Panel_NoiseReduction()
        {
            SuspendLayout();

            Reduction.TickFrequency = 5;
            this.Controls.AddRange(new Control[] { type , QBassCtrl, Reduction, susparation});

            Size = new Size(285, 207);
            ResumeLayout();
        }

        /// <summary>
        /// Control positions are applied here, at load, rather than in the constructor, and before
        /// base.OnLoad raises the Load event.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            SuspendLayout();

            type.Location = new Point(0, 10);
            QBassCtrl.Location = new Point(24, 70);
            Reduction.Location = new Point(106, 10);
            susparation.Location = new Point(188, 10);

            ResumeLayout();

            base.OnLoad(e);
        }

        /// <summary>
        /// 噪音处理模式
        /// </summary>
        public NoiseReductionType ReductionType
        {
            // Casts the combobox index straight to NoiseReductionType, so the order of GetItems is
            // read as enum order; -1 (no selection) gives a value outside the named members.
            get
            {
                return (NoiseReductionType)type.SelectedIndex;
            }
            // Changing the index raises the combobox's change event, which runs the reduction-type
            // command.
            set
            {
                type.SelectedIndex = (int)value;
            }
        }

        public int Noise_Reduction
        {
            get
            {
                return Reduction.Value;
            }
            set
            {
                Reduction.Value = value;
            }
        }

        public int Noise_Suppression
        {
            get
            {
                return susparation.Value;
            }
            set
            {
                susparation.Value = value;
            }
        }

        /// <summary>
        /// QBass
        /// </summary>
        public bool QBass
        {
            get
            {
                return QBassCtrl.Checked;
            }
            // Setting a different value raises OnCheckedChanged in QBassComponent, which runs the
            // QBass command.
            set
            {
                QBassCtrl.Checked = value;
            }
        }

        /// <summary>
        /// 噪音处理模式
        /// </summary>
        class ReductionTypeComponent : UserControl
        {

            /// <summary>
            /// Setting this through the Commmand property also copies the command's text into the
            /// caption label.
            /// </summary>
            ICommand _commmand;
            readonly Component_Combox cmb = new Component_Combox();
            readonly Component_Label name = new Component_Label { AutoSize = true };

            public ReductionTypeComponent(int selectedIndex)
            {
                SuspendLayout();
                cmb.Width = 70;
                cmb.Items.AddRange(NoiseReductionTypeFactory.GetItems());
                cmb.DropDownStyle = ComboBoxStyle.DropDownList;
                // The starting index is applied before the handler is attached and before the
                // command is assigned, so construction never runs the command.
                cmb.SelectedIndex = selectedIndex;
                cmb.SelectedIndexChanged += new EventHandler(cmb_SelectedIndexChanged);

                this.Controls.AddRange(new Control[] { cmb, name });

                Size = new Size(104, 60);
                ResumeLayout();
                Commmand = CommandFactory.GetCommand("ConfigureCommand_ReductionType");
            }

            /// <summary>
            /// The reference check skips repeated assignments; a null command clears the caption,
            /// because Text is then set to null.
            /// </summary>
            public ICommand Commmand
            {
                get
                {
                    return _commmand;
                }
                set
                {
                    if (!ReferenceEquals(_commmand, value))
                    {
                        _commmand = value;
                        this.Text = _commmand?.Text;
                    }
                }
            }

            /// <summary>
            /// Redirects Text to the caption label, so both the Commmand setter and outside callers
            /// change what the label shows.
            /// </summary>
            public override string Text
            {
                get
                {
                    return name.Text;
                }
                set
                {
                    name.Text = value;
                }
            }


            protected override void OnLoad(EventArgs e)
            {
                SuspendLayout();
                this.cmb.Location = new Point(14, 20);
                this.name.Location = new Point(14, 2);
                ResumeLayout();
                base.OnLoad(e);
            }

            /// <summary>
            /// Every index change, whether from the user or the SelectedIndex setter, runs the
            /// command if one is assigned.
            /// </summary>
            private void cmb_SelectedIndexChanged(object sender, EventArgs e)
            {
                Commmand?.Run();
            }

            public int SelectedIndex
            {
                get
                {
                    return cmb.SelectedIndex;
                }
                set
                {
                    cmb.SelectedIndex = value;
                }
            }
        }
    }

    class QBassComponent : Component_CheckBox
    {
        public QBassComponent()
        {
            // Checked is set before Command is assigned, so the OnCheckedChanged fired here finds
            // no command and runs nothing.
            Checked = ImproveSoundService.CurrentItem.QBass.Enabled;
            this.Command = CommandFactory.GetCommand("ConfigureCommand_QBass");
        }

        /// <summary>
        /// Runs the command before the base method raises CheckedChanged, so subscribers see the
        /// event after the command has run.
        /// </summary>
        protected override void OnCheckedChanged(EventArgs e)
        {
            this.Command?.Run();
            base.OnCheckedChanged(e);
        }
    }
}
