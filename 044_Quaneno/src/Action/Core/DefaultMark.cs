/*
 * Serializable mark with an ID, a display number, the text shown for it and a double offset. The
 * Number setter and the three-argument constructor both rewrite Text from the number, so Text
 * always shows the current number; for example, Number = 12 gives Text "12".
 */
using System;

namespace Quaneno.Action.Core
{
    [Serializable]
    public class DefaultMark : IMark
    {
        /// <summary>
        /// Leaves ID 0, Number 1, Text "1" and Offset 0.
        /// </summary>
        public DefaultMark()
        {
        }

        public DefaultMark(int id,int number, double offset)
        {
            this._id = id;
            this._number = number;
            this.Text = this._number.ToString();
            this._offset = offset;
        }

        private int _id = 0;
        /// <summary>
        /// 得取和設定 ID
        /// </summary>
        public int ID
        {
            get => _id;
            set => _id = value;
        }

        /// <summary>
        /// 取得和設定顯示的文字
        /// </summary>
        public string Text { get; private set; } = "1";

        private int _number = 1;
        /// <summary>
        /// 取得和設定顯示的數字
        /// </summary>
        public int Number
        {
            get => _number;
            set
            {
                _number = value;
                this.Text = _number.ToString();
            }
        }

        private double _offset;
        /// <summary>
        /// 相對於原始檔案來自的抽樣位置
        /// </summary>
        public double Offset
        {
            get => _offset;
            set => _offset = value;
        }
    }
}
