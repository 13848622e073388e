/*
 * WPF animation timeline for GridLength values. From and To are dependency properties, and
 * GetCurrentValue interpolates linearly between their numeric values using the clock's progress.
 * The origin and destination values that WPF passes in are ignored, so both ends come only from
 * From and To.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Quaneno.Gui.UpdateableResource.Dependencies;

/// <summary>
/// Animates a GridLength value.
/// </summary>
class GridLengthAnimation : AnimationTimeline
{
    public static readonly DependencyProperty FromProperty =
        DependencyProperty.Register("From", typeof(GridLength), typeof(GridLengthAnimation));

    public GridLength From
    {
        get => (GridLength)GetValue(FromProperty);
        set => SetValue(FromProperty, value);
    }

    public static readonly DependencyProperty ToProperty =
        DependencyProperty.Register("To", typeof(GridLength), typeof(GridLengthAnimation));

    public GridLength To
    {
        get => (GridLength)GetValue(ToProperty);
        set => SetValue(ToProperty, value);
    }

    public override Type TargetPropertyType => typeof(GridLength);

    /// <summary>
    /// Freezable needs this factory so WPF can create copies of the animation.
    /// </summary>
    protected override Freezable CreateInstanceCore()
    {
        return new GridLengthAnimation();
    }

    public override object GetCurrentValue(object defaultOriginValue,
        object defaultDestinationValue, AnimationClock animationClock)
    {
        var fromValue = ((GridLength)GetValue(FromProperty)).Value;
        var toValue = ((GridLength)GetValue(ToProperty)).Value;

        // With no progress from the clock, the result is a default GridLength rather than either
        // end value.
        if (animationClock.CurrentProgress == null) return new GridLength();

        // The unit type is taken from whichever end has the larger Value. Both branches compute
        // the same line: From 100, To 300, progress 0.25 gives 150; From 300, To 100 gives 250.
        if (fromValue > toValue)
        {
            // Written as distance back from To: 0.75 * (300 - 100) + 100 = 250, the same as moving
            // from From toward To.
            var value = (1 - animationClock.CurrentProgress.Value) * (fromValue - toValue) + toValue;
            return new GridLength(value, ((GridLength)GetValue(FromProperty)).GridUnitType);
        }
        else
        {
            var value = animationClock.CurrentProgress.Value * (toValue - fromValue) + fromValue;
            return new GridLength(value, ((GridLength)GetValue(ToProperty)).GridUnitType);
        }
    }
}
