/*
 * Shows a small fixed dialog with a "Loading" or "Saving" caption above a 0–100 progress bar, and
 * cycles the dots in the caption while the window is open. The constructor calls InitialComponent
 * first, so the form is already 300 pixels wide when the label and bar are centred. Showing the
 * form starts the timer, each tick rewrites the caption, and closing the form stops the timer.
 * Callers move the bar by setting Percentage.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Quaneno.NorriTec.Gui.Dialog
{
    public class ProgressDialog : Form
    {
        #region Fields

        private Label contentLabel;
        private ProgressBar progressBar;
        private ProgressDialogType type;
        /// <summary>
        /// This is the Windows Forms timer, so Tick runs on the UI thread and timer_Tick can set
        /// the label text directly.
        /// </summary>
        private Timer timer = new Timer();
        /// <summary>
        /// Number of dots in the caption, cycling 1 to 3. It starts at 1 even though the
        /// constructor writes the first caption with three dots.
        /// </summary>
        private int count = 1;
        private string tempStr = "";

        #endregion

        
        #region Constructor
        /// <summary>
        /// 实例化一个对象
        /// </summary>
        /// <param name="Type">进度条的类型:加载 or 保存</param>
        public ProgressDialog(ProgressDialogType Type)
            : base()
        {
            InitialComponent();
            contentLabel = new Label();
            type = Type;

            switch (type)
            {
                case ProgressDialogType.Loading:
                    contentLabel.Text = "Loading...";
                    break;
                case ProgressDialogType.Saving:
                    contentLabel.Text = "Saving...";
                    break;
            }
            this.Controls.Add(contentLabel);
            contentLabel.AutoSize = true;
            // The form is 300 pixels wide, so a label of width W sits at x = (300 - W) / 2, two
            // pixels from the top.
            contentLabel.Location = new Point((this.Width - contentLabel.Width) / 2, 2);

            progressBar = new ProgressBar();
            this.Controls.Add(progressBar);
            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
            progressBar.Value = 0;
            progressBar.Size = new Size(270, 18);
            // The bar goes at x = (300 - 270) / 2 - 2 = 13, four pixels below the label's bottom
            // edge.
            progressBar.Location = new Point((this.Width - progressBar.Width) / 2 - 2, contentLabel.Location.Y + contentLabel.Height + 4);

            timer.Interval = 800;
            timer.Tick += new EventHandler(timer_Tick);

            this.Shown += new EventHandler(ProgressDialog_Shown);
            this.FormClosed += new FormClosedEventHandler(ProgressDialog_FormClosed);
        }

        /// <summary>
        /// 窗口关闭时
        /// </summary>
        private void ProgressDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (timer != null)
                timer.Stop();
        }

        #region Method

        /// <summary>
        /// 窗口首次显示时
        /// </summary>
        private void ProgressDialog_Shown(object sender, EventArgs e)
        {
            if (timer != null)
                timer.Start();
        }

        /// <summary>
        /// 定时器时间到期时
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            // Starting from 1, the ticks give 2, 3 and then 1 again, so the caption shows
            // "Loading..", "Loading...", "Loading.". At the 800 ms interval this cycle repeats
            // every 2.4 seconds.
            count = count + 1;
            if (count >= 4)
                count = 1;
            tempStr = "";
            for (int i = 0; i < count; i++)
                tempStr += ".";

            switch (type)
            {
                case ProgressDialogType.Loading:
                    tempStr = "Loading" + tempStr;
                    contentLabel.Text = tempStr;
                    break;
                case ProgressDialogType.Saving:
                    tempStr = "Saving" + tempStr;
                    contentLabel.Text = tempStr;
                    break;
            }
            // Repaints the label at once instead of waiting for a later paint message.
            contentLabel.Refresh();
        }

        #endregion

        #endregion

        #region Initialize

        /// <summary>
        /// 初始化窗口属性
        /// </summary>
        private void InitialComponent()
        {
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ControlBox = false;
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ShowInTaskbar = false;
            this.Font = new Font("Arial", 11, FontStyle.Bold);
            this.Size = new Size(300, 58);
        }

        #endregion

        #region Properties

        /// <summary>
        /// 获取或设置进度条显示的百分比，如果设置的值不在0到100之间，则会有异常
        /// </summary>
        public int Percentage
        {
            get
            {
                return progressBar.Value;
            }
            set
            {
                // Writes straight to the ProgressBar, which throws ArgumentOutOfRangeException for
                // values outside its 0–100 range.
                progressBar.Value = value;
            }
        }

        #endregion
    }
}
