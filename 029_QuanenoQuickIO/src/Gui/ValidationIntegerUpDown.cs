/*
 * IntegerUpDown whose ValidationError property always reports true.
 */
using System.Windows;

using Quaneno.Gui.Wpf;

namespace Quaneno.Quick_IO.Gui
{
    public class ValidationIntegerUpDown : IntegerUpDown
    {
        protected override bool ValidationError { get => true; }
    }
}
