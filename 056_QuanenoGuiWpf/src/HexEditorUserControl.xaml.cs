/*
 * Gives a user control keyboard focus once it loads and rebuilds its key bindings on every data
 * context change. For a ByteProvider context, each Commands entry that has both an input gesture
 * and a command becomes a KeyBinding whose parameter is GuiFactory.GetWindow's result for this
 * control.
 */
namespace Quaneno.Gui.Wpf
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Quaneno.Gui.Wpf.Core;

    /// <summary>
    /// HexEditorUserControl.xaml 的互動邏輯
    /// </summary>
    public partial class HexEditorUserControl : UserControl
    {
        public HexEditorUserControl()
        {
            this.InitializeComponent();

            Focusable  = true;
            Loaded     += (s, e) => { Keyboard.Focus(this); };
            DataContextChanged += (sender, args) =>
            {
                // Clearing first drops bindings from the previous context; any other context, null
                // included, leaves none.
                InputBindings.Clear();

                if (args.NewValue is ByteProvider byteProvider)
                {
                    foreach (var Command in byteProvider.Commands)
                    {
                        if (Command.Value.InputGesture == null || Command.Value.Command == null)
                            continue;


                        InputBindings.Add(new KeyBinding(Command.Value.Command, (KeyGesture) (object) Command.Value.InputGesture)
                        {
                            CommandParameter = GuiFactory.GetWindow(this)
                        });
                    }
                }
            };
        }
    }
}
