/*
 * Opens properties for the selected color marks. A ColorPreviewControl owner handles this itself
 * through SetMarkProperties. For a QColorWheelControl owner, it shows a standard ColorDialog that
 * starts at the last selected point's color, with its custom color slots loaded from the
 * QColorDialogSettings held in Tag. On OK, the chosen color goes to every selected point and the
 * slots are written back to the settings. Any other owner leaves Run without effect.
 */
using System.Drawing;
using System.Windows.Forms;
using Quaneno.Action.Gui.ActionComponent.ColorPreviewBar;
using Quaneno.Action.Gui.ActionComponent.Dialog;
using Quaneno.Action.Gui.QColor;

namespace Quaneno.Action.Commands.Menu
{
    /// <summary>
    /// 属性命令。
    /// </summary>
    public class PropertiesCommand : AbstractMenuCommand
    {
        /// <summary>
        /// 运行处理。
        /// </summary>
        public override void Run()
        {
            ColorPreviewControl ctrlPreview = Owner as ColorPreviewControl;
            if (null != ctrlPreview)
            {
                ColorPreviewControl ctrlPrewContainer = ctrlPreview as ColorPreviewControl;
                ctrlPrewContainer.SetMarkProperties();
            }
            else
            {
                QColorWheelControl qColorWheel = Owner as QColorWheelControl;
                if (null != qColorWheel)
                {
                    QColorWheelControl qWheelCtrlContainer = qColorWheel as QColorWheelControl;
                    // Index Count - 1 needs at least one selected point, which IsEnabled requires
                    // for a wheel owner.
                    Color color = qWheelCtrlContainer.SelectedColorPoints[qWheelCtrlContainer.SelectedColorPoints.Count - 1].Color.Argb;
                    ColorDialog colorDlg = new ColorDialog
                    {
                        FullOpen = true,
                        Color = color
                    };
                    // Without QColorDialogSettings in Tag, the dialog is built but never shown,
                    // and the points keep their color.
                    QColorDialogSettings qColorDlgSettings = Tag as QColorDialogSettings;
                    if (null != qColorDlgSettings)
                    {
                        QColorDialogSettings qClrSettings = qColorDlgSettings as QColorDialogSettings;
                        // The array matches the dialog's slot count. Stored colors fill it from
                        // the start, and any remaining slots are set to White, all converted to
                        // the OLE color values that CustomColors takes. With 16 slots and 5 stored
                        // colors, slots 0 to 4 get the stored colors and slots 5 to 15 get White.
                        int[] arrRgbs = new int[colorDlg.CustomColors.Length];
                        if (qClrSettings.CustomColors.Count <= colorDlg.CustomColors.Length)
                        {
                            int i = 0;
                            for (i = 0; i < qClrSettings.CustomColors.Count; i++)
                            {
                                arrRgbs[i] = ColorTranslator.ToOle(qClrSettings.CustomColors[i]);
                            }
                            if (qClrSettings.CustomColors.Count < colorDlg.CustomColors.Length)
                            {
                                for (int j = i; j < colorDlg.CustomColors.Length; j++)
                                {
                                    arrRgbs[j] = ColorTranslator.ToOle(Color.White);
                                }
                            }
                        }
                        else
                        {
                            // When more colors are stored than there are slots, only as many as
                            // fit are shown. With 20 stored colors and 16 slots, colors 16 to 19
                            // do not appear in the dialog.
                            for (int i = 0; i < colorDlg.CustomColors.Length; i++)
                            {
                                arrRgbs[i] = ColorTranslator.ToOle(qClrSettings.CustomColors[i]);
                            }
                        }
                        colorDlg.CustomColors = arrRgbs;
                        if (colorDlg.ShowDialog() == DialogResult.OK)
                        {
                            foreach (QColorWheelControlColorPoint colorPoint in qWheelCtrlContainer.SelectedColorPoints)
                            {
                                colorPoint.Color = new QColorWheelControlColorPointColor(colorDlg.Color);
                            }
                            // The stored list is rebuilt from every slot, so after one OK it holds
                            // exactly the slot count, White padding included. Cancel leaves both
                            // the points and the settings as they were.
                            qClrSettings.CustomColors.Clear();
                            foreach (int rgb in colorDlg.CustomColors)
                            {
                                Color argb = ColorTranslator.FromOle(rgb);
                                qClrSettings.CustomColors.Add(argb);
                            }
                        }
                    }
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 是否可用。
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                // The item is enabled only when a preview owner has selected marks or a wheel
                // owner has selected points; any other owner disables it.
                ColorPreviewControl colorPreview = Owner as ColorPreviewControl;
                if (null != colorPreview)
                {
                    ColorPreviewControl ctrlPrewContainer = colorPreview as ColorPreviewControl;
                    return ctrlPrewContainer.SelectedColorMarks.Count > 0;
                }
                else
                {
                    QColorWheelControl wheelColor = Owner as QColorWheelControl;
                    QColorWheelControl qWheelCtrlContainer = wheelColor as QColorWheelControl;
                    return null == qWheelCtrlContainer ? false : qWheelCtrlContainer.SelectedColorPoints.Count > 0;
                }
            }
        }

        /// <summary>
        /// 标志。
        /// </summary>
        public object Tag { get; set; }
    }
}
