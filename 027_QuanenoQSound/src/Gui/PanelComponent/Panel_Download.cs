/*
 * Sets up a download for a chosen chip. The chip combobox index is cast to EVType, and that value
 * drives the other controls. The NY chips get the 13-entry factor list and VALRATRA gets
 * PCM/ADPCM. The frame size list is enabled only for NY4, and Large PWM only for NY3CB, NY3DB, NY4
 * and NY5. All three selections start from Properties.Settings and are written back by Excute.
 * Factor, Frame and LargePWM turn the selections into the values callers read.
 */
using Quaneno.QSound.Gui.Component;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.PanelComponent
{
    class Panel_Download : AbstractSettingPanel
    {
        /// <summary>
        /// Member order must match the item order in ChipComponent, because EV is a straight cast
        /// of the chip list's SelectedIndex.
        /// </summary>
        public enum EVType
        {
            NY3CB,
            NY3DB,
            NY4,
            NY5,
            NY6,
            VALRATRA,
        }

        /// <summary>
        /// Index 0 is PCM and indexes 1 to 12 count down from 12 to 1; Factor turns an index into
        /// that number.
        /// </summary>
        static string[] factor1 = new string[] { "PCM", "12 H", "11", "10", "9", "8", "7", "6 M", "5", "4", "3", "2", "1 VL" };
        static string[] factor2 = new string[] { "PCM", "ADPCM" };
        /// <summary>
        /// All five NY chips map to the same factor1 array instance. Because of that,
        /// FactorComponent.Factors sees no change when switching between NY chips, and the Factor
        /// property's reference check also holds.
        /// </summary>
        static Dictionary<EVType, string[]> _dict = new Dictionary<EVType, string[]> {
           { EVType.NY3CB,factor1},
           { EVType.NY3DB,factor1},
           { EVType.NY4,factor1},
           { EVType.NY5,factor1},
           { EVType.NY6,factor1},
           { EVType.VALRATRA,factor2}
       };


        ChipComponent chipList;

        FactorComponent factorList;

        FrameComponent frameList;

        Component_CheckBox largePWM;

        public Panel_Download()
        {
            SuspendLayout();

            Component_Label chipString = new Component_Label("Chip:") { Location = new Point(20, 0) };


            chipList = new ChipComponent()
            {
                SelectedIndex = Properties.Settings.Default.DownloadIC ,
                Location = new Point(20, 20)
            };
            chipList.SelectedIndexChanged += new System.EventHandler(chipList_SelectedIndexChanged);


            Component_Label factorString = new Component_Label("Factor:") { Location = new Point(20, 55) };


            // Factors is set before SelectedIndex so the saved index is applied to the list for
            // the current chip.
            factorList = new FactorComponent()
            {
                Factors = _dict[EV],
                SelectedIndex= Properties.Settings.Default.DownloadFactor,
                Location = new Point(20, 75)
            };


            Component_Label frameSizeString = new Component_Label("Frame Size:") { Location = new Point(20, 110) };


            frameList = new FrameComponent()
            {
                SelectedIndex = Properties.Settings.Default.DownloadFramSize,
                Enabled = EV == EVType.NY4,
                Location = new Point(20, 130)
            };

            // Uses the same chip test as the change handler, so the initial enabled state matches
            // what a later chip change would give.
            largePWM = new Component_CheckBox()
            {
                Text = "Large PWM",
                Location = new Point(20, 170),
                Enabled = EV == EVType.NY3CB || EV == EVType.NY3DB || EV == EVType.NY4 || EV == EVType.NY5
            };

            this.Controls.AddRange(new Control[] {  chipString , chipList ,
                                                    factorString , factorList ,
                                                    frameSizeString ,frameList ,
                                                    largePWM
            });

            Size = new Size(170, 200);

            ResumeLayout();
        }

        
        /// <summary>
        /// Reapplies the chip-dependent state in a fixed order: the factor list first, because
        /// reloading it clears the items and leaves SelectedIndex at -1. The default indexes below
        /// then select an entry in the new list.
        /// </summary>
        private void chipList_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            factorList.Factors = _dict[EV];
            frameList.Enabled = EV == EVType.NY4;
            largePWM.Enabled = EV == EVType.NY3CB || EV == EVType.NY3DB || EV == EVType.NY4 || EV == EVType.NY5;

            if(EV == EVType.NY3DB || EV == EVType.NY4 || EV == EVType.NY5 || EV == EVType.NY6
                || (EV == EVType.NY3CB && factorList.SelectedIndex < 0))
            {
                // NY3CB keeps its current index here unless the list was reloaded; the other
                // factor1 chips default to index 7, which Factor reports as "6".
                factorList.SelectedIndex = 7;
            }

            if (EV == EVType.VALRATRA)
            {
                // On VALRATRA, index 1 is ADPCM.
                factorList.SelectedIndex = 1;
            }

            // Choosing NY4 always resets the frame size to index 0, which Frame reports as "fs".
            if (EV == EVType.NY4)
            {
                frameList.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// An index of -1 (no chip selected) casts to a value outside the enum, which _dict does
        /// not contain.
        /// </summary>
        public EVType EV
        {
            get
            {
                return chipList.EV;
            }
        }

        /// <summary>
        /// The raw combobox index, with no mapping applied.
        /// </summary>
        public int FactorIndex
        {
            get
            {
                return factorList.SelectedIndex;
            }
        }

        /// <summary>
        /// For factor1 entries after PCM, it returns Length minus index: index 7 gives 13 - 7 = "6"
        /// and index 1 gives "12". PCM at index 0 and both factor2 entries return their text as
        /// shown.
        /// </summary>
        public string Factor
        {
            get
            {
                if (factorList.Factors == factor1 && factorList.SelectedIndex > 0)
                {
                    return (factorList.Factors.Length - factorList.SelectedIndex).ToString();
                }

                return factorList.Factors[factorList.SelectedIndex];
            }
        }

        public string Frame
        {
            get
            {
                return frameList.Frame;
            }
        }


        /// <summary>
        /// Returns false whenever the current chip disables the box, even if it was checked under
        /// an earlier chip.
        /// </summary>
        public bool LargePWM
        {
            get
            {
                return largePWM.Enabled && largePWM.Checked;
            }
        }

        /// <summary>
        /// Saves only the three indexes; Large PWM is not stored. It always returns true.
        /// </summary>
        public override bool Excute()
        {
            // 保存用户选择
            Properties.Settings.Default.DownloadIC = chipList.SelectedIndex;
            Properties.Settings.Default.DownloadFactor = factorList.SelectedIndex;
            Properties.Settings.Default.DownloadFramSize = frameList.SelectedIndex;
            return true;
        }

        /// <summary>
        /// Item order here defines the EVType values: index 0 is NY3CB and index 5 is VALRATRA.
        /// </summary>
        class ChipComponent : Component_Combox
        {
            public ChipComponent()
            {
                SuspendLayout();

                this.Items.AddRange(new object[] {      "NY3CxxxB Series" ,
                                                        "NY3DxxxB Series" ,
                                                        "NY4 Series" ,
                                                        "NY5 Series" ,
                                                        "NY6 Series" ,
                                                        "VALRATRA Series" });

                this.DropDownStyle = ComboBoxStyle.DropDownList;
                this.Width = 130;
                ResumeLayout();
            }

            public EVType EV
            {
                get
                {
                    return (EVType)SelectedIndex;
                }
            }
        }

        class FactorComponent : Component_Combox
        {
            string[] _factors;

            public FactorComponent()
            {
                SuspendLayout();
                this.DropDownStyle = ComboBoxStyle.DropDownList;
                this.Width = 130;

                ResumeLayout();
            }

            /// <summary>
            /// The setter compares array references. Only a different array clears and reloads the
            /// items, so assigning the same array keeps the current selection.
            /// </summary>
            public string[] Factors
            {
                get
                {
                    return _factors;
                }
                set
                {
                    if (_factors != value)
                    {
                        _factors = value;
                        this.Items.Clear();
                        this.Items.AddRange(value);
                    }
                }
            }
        }

        class FrameComponent : Component_Combox
        {
            public FrameComponent()
            {
                SuspendLayout();

                this.Items.AddRange(new object[] { "Short" , "Long" });

                this.DropDownStyle = ComboBoxStyle.DropDownList;
                this.Width = 130;
                ResumeLayout();
            }

            /// <summary>
            /// Index 0 (Short) gives "fs". Any other index, including -1, gives "fl".
            /// </summary>
            public string Frame
            {
                get
                {
                    if (SelectedIndex == 0) return "fs";

                    return "fl";
                }
            }
        }
    }
}
