/*
 * Undo entry for one pencil stroke on a single LED. Redo writes Paint and Undo writes Original
 * through the picture's indexer, addressed by the pixel's Resolution and LED.
 */
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Service.UndoRedo;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.Command.PictureUtility.UndoRedo
{
    /// <summary>
    /// 撤銷重作: 繪圖
    /// </summary>
    internal class UndoCommand_Pencil : IUndoRedo
    {
        /// <summary>
        /// 改變的LED
        /// </summary>
        public CoordinateBase Pixel { get; set; }

        /// <summary>
        /// 編輯中的Picture
        /// </summary>
        public Picture Picture { get; set; }

        /// <summary>
        /// 原色
        /// </summary>
        public Color Original { get; set; }

        /// <summary>
        /// 待替換為此色
        /// </summary>
        public Color Paint { get; set; }

        /// <summary>
        /// If either property is left unset, Undo and Redo become no-ops and do not touch the
        /// picture.
        /// </summary>
        private bool NullData => Picture == null || Pixel == null;

        public void Redo()
        {
            if (NullData) return;
            Picture[Pixel.Resolution, Pixel.LED] = Paint;
        }

        public void Undo()
        {
            if (NullData) return;
            Picture[Pixel.Resolution, Pixel.LED] = Original;
        }
    }
}
