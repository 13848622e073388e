using System;
using System.Collections.Generic;

namespace Quaneno.QFan.Converter
{
    /// <summary>
    /// Lights the picture through one mask after the other, each mask for the duration. Id
    /// numbers the stepping actions of a project from 1.
    /// </summary>
    public class CircleSteppingAction : Action
    {
        public CircleSteppingAction(IQFanModel model) : base(model)
        {
        }

        public int Id { get; set; }

        public List<SteppingMask> SteppingMasks { get; } = new List<SteppingMask>();
    }

    /// <summary>
    /// The LEDs (by index in the pin mapping) that one step of a circle stepping lights.
    /// </summary>
    public class SteppingMask
    {
        private readonly HashSet<int> onIndexes;

        public SteppingMask(int[] onIndexes)
        {
            this.onIndexes = new HashSet<int>(onIndexes ?? new int[0]);
        }

        public bool IsOn(int index)
        {
            return this.onIndexes.Contains(index);
        }
    }
}
