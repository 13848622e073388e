/*
 * Custom-drawn menu command whose Paint fills the item's clip area with a top-to-bottom two-color
 * gradient and a red outline before the base drawing. It reports itself as always enabled and
 * never checked.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Quaneno.NorriTec.Gui;
using Quaneno.Gui.Forms;


namespace Quaneno.NorriTec.Commands.Menu
{
  public class SectionEditModeCommand : AbstractMenuCommand
  {
    #region IMenuCommand 成员

    public override void Run()
    {
      DefaultForm _mainForm;

      _mainForm = Owner as DefaultForm;

    }

    /// <summary>
    /// The fill and the outline both use a rectangle one pixel narrower and shorter than the clip,
    /// because DrawRectangle covers width+1 by height+1 pixels. For example, a 100x20 clip gives a
    /// 99x19 rectangle whose outline ends on the clip's last pixel. The gradient spans only the
    /// clip, so a partial repaint stretches it across that area. base.Paint runs last, so its
    /// drawing lands on top.
    /// </summary>
    public override void Paint(PaintEventArgs e)
    {
      LinearGradientBrush lgb = new LinearGradientBrush (new 
        Rectangle(e.ClipRectangle.Location, 
                  new Size (e.ClipRectangle.Width - 1,
                            e.ClipRectangle.Height - 1)), 
        Color.FromArgb (255, 244, 205), 
        Color.FromArgb(255, 214, 153),
        LinearGradientMode.Vertical);
      
      e.Graphics.FillRectangle(lgb, new Rectangle(e.ClipRectangle.Location,
                            new Size(e.ClipRectangle.Width - 1,
                                      e.ClipRectangle.Height - 1)));

      e.Graphics.DrawRectangle(Pens.Red, new Rectangle(e.ClipRectangle.Location,
                            new Size(e.ClipRectangle.Width - 1,
                                      e.ClipRectangle.Height - 1)));
      base.Paint(e);
    }

    public override bool IsEnabled
    {
      get { return true; ; }
    }

    /// <summary>
    /// Returns false every time; the main form it reads has no effect on the result.
    /// </summary>
    public override bool IsChecked
    {
      get
      {
        DefaultForm _mainForm = FormSingleton.MainForm;



        return false; ;
      }
    }
    #endregion
  }
}
