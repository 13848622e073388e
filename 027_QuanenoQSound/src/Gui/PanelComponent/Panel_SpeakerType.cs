/*
 * Selects the speaker type. The combobox lists the display strings in ImproveSoundService.Speakers
 * and starts on the current speaker type. A change runs the ConfigureCommand_SpeakerType command,
 * then refreshes the blue description label from CurrentItem. SpeakerType maps between SPKType and
 * those strings through the dictionary, and a browse button sits below the list.
 */
using Quaneno.QSound.Command;
using Quaneno.QSound.Factory;
using Quaneno.QSound.Gui.Component;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.PanelComponent
{
    /// <summary>
    /// 扬声器选择面板
    /// </summary>
    class Panel_SpeakerType : ContextPanel
    {
        /// <summary>
        /// Placed at (2,12) through the constructor arguments, with the browse button below it at y
        /// 170.
        /// </summary>
        readonly TypeComponent cmb_Type = new TypeComponent(2, 12);

        readonly ProcessButton browser = new ProcessButton("ConfigureCommand_Browser");
        public Panel_SpeakerType()
        {
            SuspendLayout();
            browser.Location = new Point(15, 170);
            Controls.AddRange(new Control[] { cmb_Type, browser });

            Text = "Speaker Type";

            Size = new Size(135, 207);

            ResumeLayout();
        }

        public int SelectedIndex
        {
            get
            {
                return cmb_Type.SelectedIndex;
            }
            set
            {
                cmb_Type.SelectedIndex = value;
            }
        }

        public Quaneno.Audio.Encode.SPKType SpeakerType
        {
            get
            {
                // Reverse lookup by display string. With no selection, or no match, FirstOrDefault
                // returns a default pair, whose Key is default(SPKType). If two keys share one
                // string, the first match wins.
                var key = Service.ImproveSoundService.Speakers
                            .FirstOrDefault(x => x.Value == (string)cmb_Type.SelectedItem).Key;
                return key;
            }
            set
            {
                // Indexes the dictionary by key. The selection change that follows runs the
                // speaker-type command.
                cmb_Type.SelectedItem = Service.ImproveSoundService.Speakers[value];
            }
        }

        class TypeComponent : UserControl
        {
            readonly Component_Label describe;
            readonly Component_Combox cmb = new Component_Combox();
            readonly ICommand com;
            public TypeComponent(int locX, int locY)
            {
                SuspendLayout();

                cmb.DropDownStyle = ComboBoxStyle.DropDownList;
                cmb.Items.AddRange(Service.ImproveSoundService.Speakers.Values.ToArray());
                // The current speaker is selected before the handler is attached, so building the
                // control runs no command.
                cmb.SelectedItem = Service.ImproveSoundService.Speakers[Service.ImproveSoundService.SpeakerType];
                cmb.Width = 110;
                cmb.SelectedIndexChanged += new EventHandler(cmb_SelectedIndexChanged);

                describe = new Component_Label(string.Empty)
                {
                    Font = Service.PropertyService.BoldFont,
                    ForeColor = Color.Blue,
                    Text = Service.ImproveSoundService.CurrentItem.Speaker.Describe_English

                };

                this.Controls.Add(cmb);
                this.Controls.Add(describe);

                Location = new Point(locX, locY);

                Size = new Size(125, 156);

                ResumeLayout();

                com = CommandFactory.GetCommand("ConfigureCommand_SpeakerType");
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

            public object SelectedItem
            {
                get
                {
                    return cmb.SelectedItem;
                }
                set
                {
                    cmb.SelectedItem = value;
                }
            }

            /// <summary>
            /// The command runs first, and the description is read from CurrentItem after it, so
            /// the label shows whatever the command left there.
            /// </summary>
            private void cmb_SelectedIndexChanged(object sender, EventArgs e)
            {
                com.Run();
                describe.Text = Service.ImproveSoundService.CurrentItem.Speaker.Describe_English;
            }

            /// <summary>
            /// Positions are set at load, with the description 35 px below the list.
            /// </summary>
            protected override void OnLoad(EventArgs e)
            {
                SuspendLayout();
                this.cmb.Location = new Point(2, 2);
                this.describe.Location = new Point(2,35);
                ResumeLayout();
                base.OnLoad(e);
            }
        }
    }
}
