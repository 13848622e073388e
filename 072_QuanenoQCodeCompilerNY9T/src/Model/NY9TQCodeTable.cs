/*
 * Holds a named table of NY9T operands built row by row, along with its row and column counts, a
 * text location and a public reference counter. addRow sets the column count from the first row
 * only and copies each row into a new list.
 */
using Quaneno.Core;
using System.Collections.Generic;

namespace Quaneno.QCode.Compiler.NY9T.Model
{
    internal class NY9TQCodeTable : IQCodeElement
    {
        private int col;

        private int row;

        private List<List<NY9TOperand>> data = new List<List<NY9TOperand>>();

        public ITextLocation Location { get; set; } = NullLocation.Instance;
        public int RefCount;

        public bool BigTable
        {
            get
            {
                // The table is big when either dimension exceeds 16: 17 rows of 4 gives true,
                // while 16 by 16 gives false.
                return ((row > 16) || (col > 16));
            }
        }

        public int Col
        {
            get
            {
                return col;
            }
            set
            {
                col = value;
            }
        }

        public List<List<NY9TOperand>> Data
        {
            get
            {
                return data;
            }
        }

        public string Name { get; set; }

        public int Row
        {
            get { return row; }
        }
        /// <summary>
        /// 添加一行
        /// </summary>
        /// <param name="data">数据行</param>
        public void addRow(NY9TOperand[] data)
        {
            // Later rows of other lengths are stored as given without changing col; an empty first
            // row gives col 0, and every call still adds one to the row count.
            if (this.data.Count == 0)
            {
                col = data.Length;
            }
            this.row++;
            List<NY9TOperand> row = new List<NY9TOperand>();
            for (int i = 0; i < data.Length; i++)
            {
                row.Add(data[i]);
            }
            this.data.Add(row);
        }
    }
}
