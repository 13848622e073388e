using System;

namespace Quaneno.QFan.Converter
{
    /// <summary>
    /// One step of a sentence: how long it lasts and the picture it shows. The derived classes
    /// say what the step does with the picture.
    /// </summary>
    public abstract class Action
    {
        protected Action(IQFanModel model)
        {
            this.Model = model;
        }

        /// <summary>
        /// The project the step belongs to.
        /// </summary>
        public IQFanModel Model { get; }

        public int DurationInMs { get; set; }

        /// <summary>
        /// Null for a delay.
        /// </summary>
        public IPicture Picture { get; set; }

        /// <summary>
        /// The first frame of this step in its sentence; a Vixen step takes one frame per picture.
        /// </summary>
        public int StepIndex { get; set; }
    }

    /// <summary>
    /// Shows the picture still for the duration.
    /// </summary>
    public class StaticAction : Action
    {
        public StaticAction(IQFanModel model) : base(model)
        {
        }
    }

    /// <summary>
    /// Plays the frames of a Vixen sequence, each for the duration.
    /// </summary>
    public class VixenAction : StaticAction
    {
        public VixenAction(IQFanModel model) : base(model)
        {
        }
    }

    /// <summary>
    /// Shows nothing for the duration.
    /// </summary>
    public class DelayAction : Action
    {
        public DelayAction(IQFanModel model) : base(model)
        {
        }
    }

    /// <summary>
    /// Flashes the picture on and off, Frequency times a second.
    /// </summary>
    public class TwinkleAction : Action
    {
        public TwinkleAction(IQFanModel model) : base(model)
        {
        }

        public float Frequency { get; set; }
    }

    /// <summary>
    /// Turns the picture round the fan, RoundPerSecond turns a second, entering or leaving as the
    /// effect says.
    /// </summary>
    public class RotationAction : Action
    {
        public RotationAction(IQFanModel model) : base(model)
        {
        }

        public float RoundPerSecond { get; set; }

        public ActionDirection Direction { get; set; }

        public RotateEffect Effect { get; set; }
    }

    /// <summary>
    /// Moves the picture in over the picture of the step before it.
    /// </summary>
    public class FlowingAction : Action
    {
        public FlowingAction(IQFanModel model) : base(model)
        {
        }

        public float RoundPerSecond { get; set; }

        public ActionDirection Direction { get; set; }

        public FlowingEffect Effect { get; set; }
    }
}
