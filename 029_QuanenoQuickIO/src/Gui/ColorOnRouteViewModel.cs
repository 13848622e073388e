using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using Quaneno.Core;
using Quaneno.Quick_IO.Core;

namespace Quaneno.Quick_IO.Gui;

/// <summary>
/// A view model for the color on route feature.
/// This view model extends ColorPowerGaugeViewModel with a loop option.
/// </summary>
public class ColorOnRouteViewModel : ColorPowerGaugeViewModel
{
    /// <summary>
    /// Gets the loop configuration option for the color on route feature.
    /// </summary>
    public UndoBaseOption<bool> Loop { get; }

    /// <summary>
    /// Initializes a new instance of the ColorOnRouteViewModel class.
    /// </summary>
    /// <param name="viewModel">The parent ViewModel instance.</param>
    public ColorOnRouteViewModel(ViewModel viewModel) : base(viewModel)
    {
        Loop = new UndoBaseOption<bool>(true, true);
    }

    /// <summary>
    /// Cancels the current operation and resets all options to their original state.
    /// </summary>
    internal override void Cancel()
    {
        base.Cancel();
        // Loop is not part of the base options, so it is restored here after them.
        Loop.Cancel();
    }

    /// <summary>
    /// Verifies and applies the current color on route configuration by creating
    /// a new QColorOnRouteAction with the current settings.
    /// </summary>
    internal override void Verify()
    {
        if (!IsIinitialization) return;
        
        // Copy each point into a new collection so the saved undo value holds its own snapshot,
        // not the live ColorPoints.Value collection that later edits would change.
        ObservableCollection<System.Windows.Point> points = new ObservableCollection<System.Windows.Point>();
        foreach (var colorPoint in ColorPoints.Value) 
        {
            points.Add(new System.Windows.Point(colorPoint.X, colorPoint.Y));
        }
        // Every option is committed before the action is built, since QColorOnRouteAction is
        // created from ViewModel and reads the settings from there.
        ColorPoints.UndoValue = points;
        CirclePaletteColorType.Verify();
        ColorType.Verify();
        FirstOffset.Verify();
        SecondOffset.Verify();
        ThirdOffset.Verify();
        Loop.Verify();
        
        var colorOnRoute = new QColorOnRouteAction(ViewModel);
        // A fresh CancellationToken can never be cancelled, so this run cannot be stopped from
        // here.
        if (colorOnRoute.Execute(new CancellationToken(), null))
        {
            // The action is pushed for undo only when Execute reports success.
            ViewModel.UndoManager.Push(colorOnRoute);
        }
    }

    /// <summary>
    /// Resets the view model to its initial state.
    /// </summary>
    internal override void Reset()
    {
        base.Reset();
        Loop.Cancel();
    }
}
