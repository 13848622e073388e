/*
 * Builds the "Auto Process" panel from two groups: a row of FunctionFrame blocks, each wrapping a
 * component taken from FormSingleton, and a column of six command buttons on the right. The first
 * two frames are stacked by hand in the left column, and the rest are chained to the right of
 * them. Callers use RefreshButton and RefreshPlayerButton to re-evaluate the enabled state of the
 * two button pairs kept as fields. Clicking the frame's cancel button runs
 * MenuCommandFunctionWindow.
 */
using Quaneno.QSound.Command;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Gui.Fram;
using System.Drawing;
using System.Windows.Forms;

namespace Quaneno.QSound.Gui.PanelComponent
{
    class FunctionPanel : PannelFrame
    {
        /// <summary>
        /// These four buttons are fields because the refresh methods below need them after
        /// construction; the open and save buttons are locals and are never refreshed.
        /// </summary>
        readonly ProcessButton btn_Process = new ProcessButton("ConfigureCommand_Process");
        readonly ProcessButton btn_Undo = new ProcessButton("ConfigureCommand_UndoProcess");
        readonly ProcessButton btn_Play = new ProcessButton("MenuCommand_SpaceButton");
        readonly ProcessButton btn_Download = new ProcessButton("DownloadCommand");

        public FunctionPanel()
        {
            InitialComponent();
        }

        /// <summary>
        /// Runs a new MenuCommandFunctionWindow command each time the base frame reports its cancel
        /// button click.
        /// </summary>
        protected override void OnCencelButtonClick()
        {
            var commmand = new MenuCommandFunctionWindow();
            commmand.Run();
        }

        private void InitialComponent()
        {

            ProcessButton btnOpen = new ProcessButton("MenuCommandSave");
            ProcessButton btnSave = new ProcessButton("MenuCommandSaveAs");

            // Only the first two frames get fixed locations: Resample at (5,0) and Algorithm Type
            // below it at (5,80); the others are placed by the loop further down.
            FunctionFrame[] frames = new FunctionFrame[] {
               new FunctionFrame("Resample", FormSingleton.Component_ReSample) { Location = new Point(5,0) },
               new FunctionFrame("Algorithm Type", FormSingleton.Component_AlgorithmType) { Location = new Point(5,80) },

               new FunctionFrame("Speaker Type", FormSingleton.Component_EQType),
               new FunctionFrame("Noise Filter", FormSingleton.Component_NoiseReduction),
               new FunctionFrame("Optimizer", FormSingleton.Component_Optimizer),
               new FunctionFrame("Volume", FormSingleton.Component_VolumeControl),
               new FunctionFrame(new Component_CheckBox("TrimEnabledCommand"), FormSingleton.Component_AutoMute),
            };

            // Layout is suspended while sizes and locations are set; ResumeLayout(false) followed
            // by PerformLayout then applies one layout pass at the end.
            this.SuspendLayout();
            // The buttons share one column at x 1030 and are 30 px tall, stepped 35 px apart (y
            // 10, 45, 80, ...), which leaves a 5 px gap between them.
            btn_Process.Size = new Size(90, 30);
            btn_Process.Location = new Point(1030, 10);
            btn_Undo.Size = new Size(90, 30);
            btn_Undo.Location = new Point(1030, 45);
            btn_Play.Size = new Size(90, 30);
            btn_Play.Location = new Point(1030, 80);
            btnOpen.Size = new Size(90, 30);
            btnOpen.Location = new Point(1030, 115);
            btnSave.Size = new Size(90, 30);
            btnSave.Location = new Point(1030, 150);
            btn_Download.Size = new Size(90, 30);
            btn_Download.Location = new Point(1030, 185);


            AddRange(new Control[] {btn_Process, btn_Undo, btn_Play,btnOpen,btnSave,btn_Download});


            // Starts at 2 because frames 0 and 1 are stacked manually. Each later frame goes 1 px
            // right of the previous frame's right edge at y 0. For example, if frame 1 is 150 wide
            // at X 5, frame 2 lands at X 156. The ascending order matters because each step reads
            // the location just set for i-1.
            for (int i = 2; i < frames.Length; i++)
            {
                frames[i].Location = new Point(frames[i-1].Width + frames[i-1].Location.X + 1, 0);
            }

            TitleText = "Auto Process";

            AddRange(frames);

            Dock = DockStyle.Fill;
            BorderStyle = BorderStyle.FixedSingle;
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Re-evaluates the enabled state of Process and Undo only.
        /// </summary>
        public void RefreshButton()
        {
            btn_Process.RefreshEnable();
            btn_Undo.RefreshEnable();
        }

        /// <summary>
        /// Re-evaluates the enabled state of Download and Play only, separately from the process
        /// buttons.
        /// </summary>
        public void RefreshPlayerButton()
        {
            btn_Download.RefreshEnable();
            btn_Play.RefreshEnable();
        }
    }
}
