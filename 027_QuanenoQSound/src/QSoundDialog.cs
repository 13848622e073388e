/*
 * Builds and runs the main window. The constructor creates the shared panels through
 * FormSingleton, registers itself as MainForm, and then assembles the menu, toolbars, status bar
 * and two nested split containers holding the waveform, split preview and function panel. Splitter
 * sizes are set in OnLoad from a width that OnClosed saves. A timer keeps repainting the toolbars,
 * and OnKeyDown maps single letters to editing commands. Closing goes through CloseCommand, which
 * can cancel it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Quaneno.QSound.Command;
using Quaneno.QSound.Service;
using Quaneno.QSound.Gui.Component;
using Quaneno.QSound.Gui.StatusBar;
using Quaneno.QSound.Gui.MenuBar;
using Quaneno.QSound.Gui.PanelComponent;
using Quaneno.QSound.Gui.ToolBar;
using Quaneno.QSound.Properties;
using Quaneno.Gui.Forms;
using Quaneno.QSound.Collection;
using System.ComponentModel;



namespace Quaneno.QSound
{
  public class QSoundDialog : MainFormBase
  {
    private Quaneno.QSound.Gui.Component.ToolStripConatinerMain toolStripContainer_main;
    private SplitContainerComponent splitContainer_main;
    private SplitContainerComponent splitContainer_top;
    private MenuStripComponent menuBar;
    private Quaneno.QSound.Gui.ToolBar.ToolStripComponent toolBar_Edit;
    private Quaneno.QSound.Gui.ToolBar.ToolStripComponent toolBar_Player;
    private StatusBarComponent statusBar;
    private FunctionPanel FunctionPanel;
    private Timer RefreshTimer;
    private IContainer components;
    private readonly Quaneno.QSound.Command.ICommand spaceCommand = new MenuCommand_SpaceButton();

    public QSoundDialog(Boolean externalCall = false)
    {

      // Must run before CreateComponent, which builds splitContainer_top from
      // FormSingleton.WaveComponent and SplitPreviewComponent; those fields are null until
      // Initialize runs.
      FormSingleton.Initialize();
      FormSingleton.MainForm = this;
      this.InitializeComponent();
      this.CreateComponent(externalCall);
      
      this.AllowDrop = true;
      this.Text = ApplicationInfo.Text;
      PlayerService.JoinToControl(this);

        
    }

    /// <summary>
    /// When MenuCommandOpen cannot open the path this returns false and leaves the recent-file list
    /// untouched; only a successful open is recorded.
    /// </summary>
    public bool OpenFile(string path)
    {
        MenuCommandOpen openCommand = new MenuCommandOpen();
        if (openCommand.OpenFile(path))
        {
            openCommand.SetRecentFile(path);
            return true;
        }

        return false;
    }
    public bool Locked { get { return Unlocked; } }
    /// <summary>
    /// Reads ProjectService.CurrentItem directly, so it needs an open item.
    /// </summary>
    public string CurrentPath { get { return ProjectService.CurrentItem.FilePath; } }

    private readonly Component_Logo logo = new Component_Logo();
    /// <summary>
    /// True while the logo is hidden. FormClose sets it false to show the logo again, which also
    /// turns off the shortcuts in OnKeyDown.
    /// </summary>
    internal bool OpenForm
    {
      get { return !logo.Visible; }
      set { logo.Visible = !value; }
    }

    private void CreateComponent(bool externalCall)
    {
      menuBar = new MenuStripComponent(externalCall);
      toolBar_Edit = new Gui.ToolBar.ToolStripComponent();
      toolBar_Player = new Gui.ToolBar.PlayerToolStrip();
      statusBar = new StatusBarComponent();
      toolStripContainer_main = new Quaneno.QSound.Gui.Component.ToolStripConatinerMain();
      FunctionPanel = new Gui.PanelComponent.FunctionPanel();
      splitContainer_top = new SplitContainerComponent(FormSingleton.WaveComponent, FormSingleton.SplitPreviewComponent) ;
      splitContainer_main = new SplitContainerComponent(splitContainer_top, FunctionPanel);

      
      // Layout is suspended on every container being filled and resumed at the end, so docking is
      // worked out once after all controls are in place.
      this.SuspendLayout();
      toolBar_Edit.SuspendLayout();
      toolStripContainer_main.TopToolStripPanel.SuspendLayout();
      toolStripContainer_main.ContentPanel.SuspendLayout();
      splitContainer_main.SuspendLayout();
      splitContainer_top.SuspendLayout();
      

      splitContainer_main.Dock = DockStyle.Fill;
      splitContainer_main.Orientation = Orientation.Horizontal;
      // Collapsed states start from saved settings; PreviewWindowSwitchChange and
      // FunctionWindowSwitchChanged change them at run time.
      splitContainer_main.Panel2Collapsed = !Settings.Default.FunctionPanelVisible;

      splitContainer_top.Dock = DockStyle.Fill;
      splitContainer_top.Orientation = Orientation.Vertical;
      splitContainer_top.Panel2Collapsed = !Settings.Default.SplitPreviewPanelVisible;

      FormSingleton.SplitPreviewComponent.Dock = DockStyle.Fill;
      FormSingleton.SplitPreviewComponent.BorderStyle = BorderStyle.FixedSingle;
      FormSingleton.SplitPreviewComponent.Text = "Split Preview";
      FormSingleton.SplitPreviewComponent.TabStop = false;
      
      FormSingleton.WaveComponent.Dock = DockStyle.Fill;
      FormSingleton.WaveComponent.BorderStyle = BorderStyle.Fixed3D;
      FormSingleton.WaveComponent.TabIndex = 0;


      toolStripContainer_main.Dock = DockStyle.Fill;
      toolStripContainer_main.TopToolStripPanel.Controls.AddRange(new Control[] { toolBar_Edit, toolBar_Player });
      // The logo and the main split container share the content panel; OpenForm only changes the
      // logo's visibility.
      toolStripContainer_main.ContentPanel.Controls.AddRange(new Control[] { logo, splitContainer_main });

      // No Interval is set, so the Windows Forms default of 100 ms applies. OnFormClosing stops
      // the timer and starts it again if closing is cancelled.
      RefreshTimer = new Timer();
      RefreshTimer.Tick += this.RefreshTimer_Tick;
      RefreshTimer.Start();

      // Engineer always returns false, so UnlockEnable is set false here.
      this.UnlockEnable = ApplicationInfo.Engineer;
      this.UnlockPassword = ApplicationInfo.PASSWORD;
      this.UnlockEnableKeys = ApplicationInfo.UNLOCKKEY;
      Icon = Properties.Resources.Q_Sound;

      
      MinimumSize = new Size(1150, 650);

      Name = "MainForm";
      WindowState = FormWindowState.Maximized;
      StartPosition = FormStartPosition.CenterScreen;      
      KeyPreview = true;
      AllowDrop = true;
      Controls.AddRange(new Control[] { toolStripContainer_main, menuBar, statusBar });
      toolBar_Edit.ResumeLayout(false);
      splitContainer_main.ResumeLayout(false);
      splitContainer_top.ResumeLayout(false);
      toolStripContainer_main.TopToolStripPanel.ResumeLayout();
      toolStripContainer_main.ContentPanel.ResumeLayout();
      ResumeLayout(false);
      PerformLayout();
        
    }
    /// <summary>
    /// Pins the function panel at its 250-pixel minimum. With a container height of 900 the
    /// splitter goes to 900 - 250 = 650, and IsSplitterFixed keeps the user from moving it.
    /// </summary>
    private void initilaizeMainSplitContainer()
    {
      splitContainer_main.SuspendLayout();
      splitContainer_main.Panel2MinSize = 250;
      splitContainer_main.Panel1MinSize = 250;
      splitContainer_main.IsSplitterFixed = true;
      splitContainer_main.SplitterDistance = splitContainer_main.Height - splitContainer_main.Panel2MinSize;
      splitContainer_main.ResumeLayout();
    }
    private void initilaizeTopSplitContainer()
    {
        
      splitContainer_top.SuspendLayout();

      FormSingleton.WaveComponent.StopLayout();
      splitContainer_top.Panel1MinSize = 430;
      splitContainer_top.Panel2MinSize = 250;
      // TopPanelDistance holds the preview width saved in OnClosed. Example: 400 saved gives 150,
      // and with a MaxSplitDistance of 1000 the splitter goes to 850. A saved value below 250, or
      // a difference reaching MaxSplitDistance, keeps the current distance.
      int splitterdistance = Settings.Default.TopPanelDistance - splitContainer_top.Panel2MinSize;

      if (splitterdistance >= 0 && splitterdistance < splitContainer_top.MaxSplitDistance)
      {
        splitContainer_top.SplitterDistance = splitContainer_top.MaxSplitDistance - splitterdistance;
      }

      splitContainer_top.IsSplitterFixed = false;
      FormSingleton.WaveComponent.StartLayout();

      splitContainer_top.ResumeLayout();

        
    }

    internal void FormClose()
    {
      OpenForm = false;

    }

    internal void PreviewWindowSwitchChange(Boolean Checked)
    {
      splitContainer_top.Panel2Collapsed = !Checked;
        
    }
    internal void FunctionWindowSwitchChanged(Boolean Checked)
    {
      splitContainer_main.Panel2Collapsed = !Checked;
        
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // KeyPreview lets the form see keys first. KeyCode ignores modifiers, so Ctrl+A also runs
      // Amplify. Each command is created fresh except Space, which reuses the one spaceCommand
      // instance.
      if (splitContainer_top.ActiveControl == FormSingleton.WaveComponent && this.OpenForm)
      {
        switch (e.KeyCode)
        {
          case Keys.A:
            new MenuCommand_Amplify().Run();
            break;
          case Keys.B:
            new MenuCommand_QBass().Run();
            break;
          case Keys.C:
            new MenuCommand_Compressor().Run();
            break;
          case Keys.E:
            new MenuCommand_QEQ().Run();
            break;
          case Keys.M:
            new MenuCommandInsertMark().Run();
            break;
          case Keys.N:
            new MenuCommand_QNoise().Run();
            break;
          case Keys.S:
            new MenuCommand_Silence().Run();
            break;
          case Keys.Space:
            spaceCommand.Run();
            break;
        }
      }
      base.OnKeyDown(e);

    }
    protected override void OnActivated(EventArgs e)
    {
      // Runs on every activation, including a return from another application.
      new MenuCommandReloadFile().Run();
      base.OnActivated(e);
    }
    protected override void OnFormClosing(FormClosingEventArgs e)
    {

      RefreshTimer.Stop();
      // Closing is cancelled when closing the current file does not succeed. The refresh timer is
      // started again when closing is cancelled.
      e.Cancel = !new CloseCommand().CloseCurrentFile();
      // Cancel is already decided here, so FormClosing subscribers see whether closing goes ahead.
      base.OnFormClosing(e);
      if (e.Cancel)
      {
        RefreshTimer.Start();
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      this.initilaizeMainSplitContainer();
      this.initilaizeTopSplitContainer();
    }
    protected override void OnClosed(EventArgs e)
    {
      // Saving Panel2's width lets initilaizeTopSplitContainer restore the preview size on the
      // next start.
      Settings.Default.TopPanelDistance = this.splitContainer_top.Panel2.Width;
      Settings.Default.Save();
      QEQCollection.Close();
      PlayerService.Close();
      base.OnClosed(e);
    }
    protected override void OnDragEnter(DragEventArgs drgevent)
    {
      // Accepts any dragged data with every effect, without checking its format.
      drgevent.Effect = DragDropEffects.All;
      base.OnDragEnter(drgevent);
    }
    private void RefreshTimer_Tick(Object sender, EventArgs e)
    {
      this.toolBar_Edit.Invalidate();
      this.toolBar_Player.Invalidate();
      this.FunctionPanel.RefreshPlayerButton();        
      this.statusBar.Reset();

    }

    internal void RefreshFunctionPanel()
    {
      this.FunctionPanel.RefreshButton();
    }

    delegate void ChangeCursorEventHandle(Cursor cursor);
    internal void ChangeCursor(Cursor cursor)
    {
      // A call from another thread is passed to the UI thread with a blocking Invoke, and this
      // method then runs again there.
      if (this.InvokeRequired)
      {
        Invoke(new ChangeCursorEventHandle(ChangeCursor), new Object[] { cursor });
        return;
      }

      Cursor = cursor;
      // The toolstrip container shows a wait cursor only when the wait cursor is requested; any
      // other cursor clears it.
      this.toolStripContainer_main.UseWaitCursor = cursor == Cursors.WaitCursor;
      
    }


    #region -- Windows 窗體設計工具產生的程式碼 --
    protected override void Dispose(Boolean disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Runs before CreateComponent, which overrides the name and window state set here; the
    /// constructor then replaces the Form1 title.
    /// </summary>
    private void InitializeComponent()
    {
        this.SuspendLayout();
        // 
        // QSoundDialog
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.SystemColors.Control;
        this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        this.ClientSize = new System.Drawing.Size(345, 285);
        this.DoubleBuffered = true;
        this.Name = "QSoundDialog";
        this.Text = "Form1";
        this.ResumeLayout(false);

    }
    #endregion
  }
}
