/*
 * Undoable option with a fixed set of choices. Each choice is stored under its own value as a
 * BaseOption whose display text comes from GuiFactory.GetText, using Format when one was given.
 * The two constructors differ only in whether a text is passed to the base option. LanguageChange
 * recomputes every choice's text with the same Format, then lets the base refresh its own text.
 */
using Quaneno.Quick_IO.Factory;
using System.Collections.Generic;

namespace Quaneno.Quick_IO.Core
{
    public class UndoListOption<T> : UndoBaseOption<T>
    {

        public Dictionary<T, BaseOption<T>> List { get; }

        protected string Format { get; }

        public UndoListOption(T value, bool enabled, IEnumerable<T> lists,string format= null) : base(value, enabled)
        {
            Format = format;
            List = new Dictionary<T, BaseOption<T>>();
            // Choices become dictionary keys through Dictionary.Add, so they must be distinct and
            // non-null, or the constructor throws. Insertion order follows the given sequence.
            foreach (var choice in lists)
            {
                List.Add(choice, new BaseOption<T>(choice,true, Format is null ? GuiFactory.GetText(choice) : GuiFactory.GetText(choice, Format)));
            }
        }

        public UndoListOption(T value, bool enabled,string text,IEnumerable<T> lists, string format = null) : base(value, enabled, text)
        {
            Format = format;
            List = new Dictionary<T, BaseOption<T>>();
            foreach (var choice in lists)
            {
                List.Add(choice, new BaseOption<T>(choice,true, Format is null ? GuiFactory.GetText(choice) : GuiFactory.GetText(choice, Format)));
            }
        }

        public override void LanguageChange()
        {
            foreach (var choice in List)
            {
                choice.Value.Text = Format is null ? GuiFactory.GetText(choice.Key) : GuiFactory.GetText(choice.Key, Format);
            }
            // The base refresh runs after all choice texts have been updated.
            base.LanguageChange();
        }
    }
}
