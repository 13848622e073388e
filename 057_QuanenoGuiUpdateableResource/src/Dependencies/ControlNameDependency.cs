/*
 * Registers an attached string property, ControlName, that defaults to an empty string. It lets
 * any DependencyObject be tagged with a name, and the static accessors read and write that value.
 */
using System.Windows;

namespace Quaneno.Gui.UpdateableResource.Dependencies;

public class ControlNameDependency
{
    public static readonly DependencyProperty ControlNameProperty =
        DependencyProperty.RegisterAttached("ControlName", typeof(string), typeof(ControlNameDependency), new UIPropertyMetadata(string.Empty));

    public static void SetControlName(DependencyObject obj, string value) => obj.SetValue(ControlNameProperty, value);

    public static string GetControlName(DependencyObject obj) => (string)obj.GetValue(ControlNameProperty);
}
