/*
 * Check box column whose cells are cloned from a DataGridViewDisableCheckBoxCell template.
 */
using System.Windows.Forms;

namespace Quaneno.Gui.Forms
{
    public class DataGridViewDisableCheckBoxColumn : DataGridViewCheckBoxColumn
    {
        public DataGridViewDisableCheckBoxColumn()
        {
            CellTemplate = new DataGridViewDisableCheckBoxCell();
        }
    }
}
