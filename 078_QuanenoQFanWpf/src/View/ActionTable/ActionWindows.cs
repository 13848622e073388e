namespace Quaneno.QFan.Wpf.View.ActionTable
{
    /// <summary>
    /// Settings of a twinkle step (TwinkleViewModel).
    /// </summary>
    public class TwinkleWindow : DialogWindow
    {
        public TwinkleWindow()
        {
            Title = "Twinkle";
        }
    }

    /// <summary>
    /// Settings of a flowing step (FlowingViewModel).
    /// </summary>
    public class FlowingWindow : DialogWindow
    {
        public FlowingWindow()
        {
            Title = "Flowing";
        }
    }

    /// <summary>
    /// Settings of a rotation step (RotationalViewModel).
    /// </summary>
    public class RotationalWindow : DialogWindow
    {
        public RotationalWindow()
        {
            Title = "Rotational";
        }
    }

    /// <summary>
    /// Settings of a circle stepping step (CircleSteppingViewModel).
    /// </summary>
    public class CircleSteppingWindow : DialogWindow
    {
        public CircleSteppingWindow()
        {
            Title = "Circle Stepping";
        }
    }
}
