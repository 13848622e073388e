/*
 * Attaches interactivity triggers and behaviors to an element through a template. Setting the
 * attached Template to a DataTemplate whose root is an InteractivityItems fires OnTemplateChanged.
 * That handler builds the template content and copies its two lists into the element's Interaction
 * collections. LoadContent builds fresh content on each change, so every element gets its own
 * trigger and behavior instances.
 */
using Quaneno.Gui.Wpf.Core.Behaviors;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interactivity;
using TriggerBase = System.Windows.Interactivity.TriggerBase;

namespace Quaneno.Gui.UpdateableResource.Dependencies;

public class InteractivityItems : FrameworkElement
{
    /// <summary>
    /// Filled from XAML inside the template; it is only read after LoadContent.
    /// </summary>
    public List<TriggerBase> InteractivityTriggers { get; set; } = new();

    public List<Behavior> InteractivityBehaviors { get; set; } = new();

    public static readonly DependencyProperty TemplateProperty =
        DependencyProperty.RegisterAttached("Template", typeof(DataTemplate),
            typeof(InteractivityItems), new PropertyMetadata(null, OnTemplateChanged));

    public static DataTemplate GetTemplate(DependencyObject obj) => (DataTemplate)obj.GetValue(TemplateProperty);

    public static void SetTemplate(DependencyObject obj, DataTemplate value) => obj.SetValue(TemplateProperty, value);

    private static void OnTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        try
        {
            var dataTemplate = (DataTemplate)e.NewValue;
            // Seal makes the template read-only before its content is built.
            dataTemplate.Seal();

            // The cast throws if the template root is not an InteractivityItems, and the catch
            // below rethrows that unchanged.
            InteractivityItems eqi = (InteractivityItems)dataTemplate.LoadContent();

            var behaviors = Interaction.GetBehaviors(d);
            var triggers = Interaction.GetTriggers(d);

            var datas = eqi.InteractivityBehaviors;
            var datas1 = eqi.InteractivityTriggers;

            foreach (var item in datas)
            {
                // Items are appended, so setting Template again adds to whatever earlier templates
                // attached rather than replacing it.
                behaviors.Add(item);
            }
            foreach (var item in datas1)
            {
                triggers.Add(item);
            }
        }
        catch (System.Exception)
        {
            throw;
        }
    }
}
