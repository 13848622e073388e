/*
 * Holds a column's width limits: a minimum of 20 and no upper bound unless one is set.
 */
namespace Quaneno.Audio.Gui.Core
{
    /// <summary>
    /// 簡易的な列の幅の値を持つクラス. ※このフォルダ内に移動。
    /// </summary>
    public class ColumnWidth
    {
        public double Min { get; set; } = 20.0;
        public double Max { get; set; } = double.PositiveInfinity;
    }
}
