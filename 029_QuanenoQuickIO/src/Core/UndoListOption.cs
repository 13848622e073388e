using Quaneno.Quick_IO.Factory;
using System.Collections.Generic;

namespace Quaneno.Quick_IO.Core
{
    /// <summary>
    /// Option with a fixed set of choices. Each choice carries its own display text.
    /// </summary>
    public class UndoListOption<T> : UndoBaseOption<T>
    {

        public Dictionary<T, BaseOption<T>> List { get; }

        protected string Format { get; }

        public UndoListOption(T value, bool enabled, IEnumerable<T> lists,string format= null) : base(value, enabled)
        {
            Format = format;
            List = new Dictionary<T, BaseOption<T>>();
            foreach (var list in lists)
            {
                // Duplicate choices throw on Add, because the choices are dictionary keys.
                List.Add(list, new BaseOption<T>(list,true, Format is null ? GuiFactory.GetText(list) : GuiFactory.GetText(list, Format)));
            }
        }

        public UndoListOption(T value, bool enabled,string text,IEnumerable<T> lists, string format = null) : base(value, enabled, text)
        {
            Format = format;
            List = new Dictionary<T, BaseOption<T>>();
            foreach (var list in lists)
            {
                List.Add(list, new BaseOption<T>(list,true, Format is null ? GuiFactory.GetText(list) : GuiFactory.GetText(list, Format)));
            }
        }

        /// <summary>
        /// Rebuilds every choice's text in the current language before the base refreshes its own.
        /// </summary>
        public override void LanguageChange()
        {
            foreach (var list in List)
            {
                list.Value.Text = Format is null ? GuiFactory.GetText(list.Key) : GuiFactory.GetText(list.Key, Format);
            }
            base.LanguageChange();
        }
    }
}
