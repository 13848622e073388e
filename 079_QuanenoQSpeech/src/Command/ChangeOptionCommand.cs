/*
 * Advances a multiple-choice option to the next key of its list, finding the option by reflection
 * on a grid row through a dotted property path. The parameter carries the grid, the path and the
 * clicked row, and an option needs public Value, List and Enabled properties. In mouse mode, when
 * several rows are selected and the clicked one is among them, the other selected rows are
 * advanced too. Every failure is swallowed, so a bad parameter or missing property changes
 * nothing.
 */
using Quaneno.QSpeech.Gui;
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace Quaneno.QSpeech.Command
{
    internal sealed class ChangeOptionCommand : ICommands
    {
        private readonly ViewModel _viewModel;
        internal ChangeOptionCommand(ViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// コマンド実行時に動作する処理を記述
        /// </summary>
        /// <param name="parameter">パラメータを指定した場合に用いる</param>
        public override void Execute(object parameter)
        {
            object[] datas;
            string[] names;
            try
            {
                if (parameter == null)
                {
                    return;
                }
                // Expected as [NY4DataGrid, property path, row item]; any other shape is ignored.
                datas = parameter as object[];
                if (datas == null || datas.Length != 3)
                {
                    return;
                }
                NY4DataGrid dataGrid = datas[0] as NY4DataGrid;
                string name = datas[1] as string;
                if (dataGrid == null || string.IsNullOrEmpty(name))
                {
                    return;
                }
                // The path is walked one property at a time; for example, "A.B" reads row.A and
                // then its B.
                names = name.Split('.');
                object option = GetValue(datas[2], names);
                if (option == null)
                {
                    return;
                }
                switch (_viewModel.SettingViewModel.ActionMode.Value)
                {
                    // Keyboard mode changes only the clicked option, and action modes not listed
                    // here change nothing.
                    case Core.ActionModeType.Keyboard:
                        OptionChange(option);
                        break;
                    case Core.ActionModeType.Mouse:
                        if (dataGrid.SelectedItems.Count > 1 && dataGrid.SelectedItems.Contains(datas[2]))
                        {
                            OptionChange(option);
                            // Read after the change, so this is the clicked option's new value.
                            object value = GetValue(option, "Value");
                            // Other selected rows whose option already equals that value are left
                            // alone, and each remaining one is advanced by one step rather than
                            // set to the value; for example, with keys A, B, C and the clicked row
                            // going from A to B, rows at B stay, A becomes B and C wraps to A.
                            var others =
                                from item in dataGrid.SelectedItems.Cast<object>()
                                where !item.Equals(datas[2])
                                let thisValue = GetValue(item, names)
                                where thisValue != null
                                let thisElement = thisValue
                                where !GetValue(thisElement, "Value").Equals(value)
                                select thisElement;
                            foreach (object thisOption in others)
                            {
                                OptionChange(thisOption);
                            }
                            break;
                        }
                        OptionChange(option);
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// OptionChange
        /// </summary>
        /// <param name="option"></param>
        private void OptionChange(object option)
        {
            try
            {
                PropertyInfo valueInfo = GetPropertyInfo(option, "Value");

                Enum value = GetValue(option, "Value") as Enum;
                IDictionary dictionary = GetValue(option, "List") as IDictionary;
                // The cast throws if Enabled is not a bool, which the catch absorbs.
                bool enabled = (bool)GetValue(option, "Enabled");
                if (value == null || dictionary == null || valueInfo == null || !enabled)
                {
                    return;
                }
                //----------------------------------------------------------------
                bool isMatched = false;
                // Sets the key that follows the current one; for example, keys A, B, C with value
                // B gives C.
                foreach (DictionaryEntry item in dictionary)
                {
                    if (isMatched)
                    {
                        valueInfo.SetValue(option, item.Key, null);
                        return;
                    }
                    if (item.Key.Equals(value))
                    {
                        isMatched = true;
                    }
                }
                //----------------------------------------------------------------
                if (isMatched)
                {
                    foreach (DictionaryEntry item in dictionary)
                    {
                        valueInfo.SetValue(option, item.Key, null);
                        return;
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// GetValue
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="names"></param>
        /// <returns></returns>
        private object GetValue(object owner, System.Collections.Generic.IEnumerable<string> names)
        {
            // Returns null as soon as any step yields null instead of reading further.
            object target = owner;
            foreach (string name in names)
            {
                target = GetValue(target, name);
                if (target == null)
                {
                    return null;
                }
            }
            return target;
        }

        private object GetValue(object owner, string name)
        {
            return GetPropertyInfo(owner, name).GetValue(owner, null);
        }

        private PropertyInfo GetPropertyInfo(object owner, string name)
        {
            // Returns null for a missing public property, which makes the GetValue above throw;
            // the callers' empty catch blocks absorb it.
            return owner.GetType().GetProperty(name);
        }
    }
}
