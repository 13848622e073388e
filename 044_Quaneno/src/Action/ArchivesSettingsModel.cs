/*
 * Models named output ports and their pins. An OutputPort fills its OutputPins list with pins
 * numbered from zero when it is constructed, four by default or the given count, and an
 * OutputState holds a named list of ports that starts empty.
 */
using System.Collections.Generic;

namespace Quaneno.Action
{

    public class OutputPin
    {
        public OutputPin(int number)
        {
            Number = number;
        }

        public OutputPin(int number, string actionLabel)
        {
            Number = number;
            ActionLabel = actionLabel;
        }
        public int Number { get; set; }
        public string ActionLabel { get; set; } = string.Empty;
    }
    public class OutputPort
    {

        /// <summary>
        /// Appends pins numbered 0 to pinCount - 1, so a count of 4 gives Numbers 0, 1, 2 and 3. A
        /// zero or negative count adds none, and pins already in the list are kept, not cleared.
        /// </summary>
        void GenerateOutputPins(int pinCount)
        {
            for (int i = 0; i < pinCount; i++)
            {
                var outputPin = new OutputPin(i);
                OutputPins.Add(outputPin);
            }
        }
        private readonly int _pinCount = 4;
        public List<OutputPin> OutputPins { get; set; } = [];
        public OutputPort(string name)
        {
            Name = name;
            GenerateOutputPins(_pinCount);
        }
        public OutputPort(string name, int pinCount)
        {
            Name = name;
            _pinCount = pinCount;
            GenerateOutputPins(_pinCount);
        }
        public string Name { get; set; }

    }

    public class OutputState
    {
        public List<OutputPort> OutputPorts { get; set; } = [];
        public OutputState()
        {
            Name = "OutputState_1";
        }
        public OutputState(string name)
        {
            Name = name;
        }
        public string Name { get; set; }
    }
}
