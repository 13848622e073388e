/*
 * Check box column whose cells are cloned from a DataGridViewSetValueDisableCheckBoxCell template,
 * which shows values even when disabled.
 */
using System.Windows.Forms;

namespace Quaneno.Gui.Forms
{
    public class DataGridViewSetValueDisableCheckBoxColumn : DataGridViewCheckBoxColumn
    {
        public DataGridViewSetValueDisableCheckBoxColumn()
        {
            CellTemplate = new DataGridViewSetValueDisableCheckBoxCell();
        }
    }
}
