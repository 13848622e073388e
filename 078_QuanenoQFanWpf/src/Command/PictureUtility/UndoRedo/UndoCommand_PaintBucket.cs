/*
 * Undo entry for a bucket fill. It keeps the positions of the filled LEDs and the colours before
 * and after the fill. On each Undo or Redo it rebuilds a Coordinate array for those positions, all
 * in one colour.
 */
using Quaneno.QFan.Wpf.Core;
using Quaneno.QFan.Wpf.Service;
using Quaneno.QFan.Wpf.Service.UndoRedo;
using System.Collections.Generic;
using System.Windows.Media;

namespace Quaneno.QFan.Wpf.Command.PictureUtility.UndoRedo
{
    /// <summary>
    /// 撤銷重作: 桶子填色
    /// </summary>
    internal class UndoCommand_PaintBucket : IUndoRedo
    {
        /// <summary>
        /// 改變的LED集合
        /// </summary>
        public List<CoordinateBase> Data { get; } = new List<CoordinateBase>();

        /// <summary>
        /// 編輯的Picture
        /// </summary>
        public Picture Picture { get; set; }

        /// <summary>
        /// 單一色
        /// </summary>
        public Color Original { get; set; }

        /// <summary>
        /// 待替換單一色
        /// </summary>
        public Color Paint { get; set; }

        /// <summary>
        /// When Picture is left unset, Undo and Redo apply nothing.
        /// </summary>
        private bool NullData => Picture == null || Data == null;

        /// <summary>
        /// 產生貼圖
        /// </summary>
        /// <param name="color">貼上的顏色</param>
        /// <returns></returns>
        private Coordinate[] CreateArray(Color color)
        {
            // Builds one Coordinate per stored position, copying LED and Resolution and setting
            // the given colour. For example, three filled LEDs on Undo give three Coordinates, all
            // set to Original. An empty list yields an empty array.
            var temp = new Coordinate[Data.Count];
            for (int i = 0; i < Data.Count; i++)
            {
                CoordinateBase item = Data[i];
                temp[i] = new Coordinate()
                {
                    LED = item.LED,
                    Resolution = item.Resolution,
                    Color = color,
                };
            }
            return temp;
        }

        public void Redo()
        {
            if (NullData) return;
            Picture.Modify(CreateArray(Paint));
        }

        public void Undo()
        {
            if (NullData) return;
            Picture.Modify(CreateArray(Original));
        }
    }
}
