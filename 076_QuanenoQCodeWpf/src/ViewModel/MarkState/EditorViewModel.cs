/*
 * A grid view model whose columns come from the given keys and whose rows come from state items,
 * one row per item with one text per column. NeedGenerateSection is true if the last Load had
 * items or the grid already holds rows.
 */
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.ViewModel.MarkState.Grid;
using Quaneno.QCode.Wpf.ViewModel.MarkState.Grid.Cell;
using System.Linq;

namespace Quaneno.QCode.Wpf.ViewModel.MarkState
{
    public  class EditorViewModel : GridViewModel
    {
        bool _NeedGenerateSection;

        public string Label { get; set; } = "Wave Mark";
        public string Label_Old { get; set; } = string.Empty;

        public EditorViewModel(System.Collections.Generic.IList<string> Keys) : base() 
        {
            AddColumns(Keys);
        }

        public bool NeedGenerateSection { get { return _NeedGenerateSection || RowHeaders.Count > 0; } }
        
        public void Load<T>(System.Collections.Generic.IEnumerable<IState<T>> items)
        {
            _NeedGenerateSection = (items.Count() > 0 );
            foreach (var item in items)
            {
                System.Collections.Generic.List<string> texts = new System.Collections.Generic.List<string>();
                // The row length follows the column count, not the path count. With 3 columns and
                // Pathes [A, B] the row is A, B, X, and any paths past the last column are
                // dropped.
                for (int i = 0; i < ColumnHeaders.Count; i++)
                {
                    texts.Add(i < item.Pathes.Count ? item.Pathes[i].ToString() : "X");
                }
                Add(item.Name, texts);
            }
        }

    }
}
