/*
 * Plain data types for an I/O port layout. A Port builds a list of pins numbered from zero, and
 * each pin holds its port name plus a label tying it to an action channel. PortsState groups ports
 * for a conversion, and SpiDataSlice pairs a control code with a data byte.
 */
using Quaneno.ActionConverter.Action;
using System;
using System.Collections.Generic;

namespace Quaneno.ActionConverter.Action
{
    class SpiDataSlice
    {
        public int ControlCode { get; set; } = 0;
        public byte DataByte { get; set; } = 0;
    }

    public class Pin
    {
        public string PortName { get; set; } = string.Empty;

        public string CorrespondingActionLabel { get; set; } = string.Empty;

        public Pin() { }

        public Pin(string portName, int number)
        {
            PortName = portName;
            Number = number;
        }

        public int Number { get; set; }

        private string fullName = string.Empty;

        public string FullName
        {
            // Built on every read from PortName and Number, so port "B" pin 3 gives "PB3", and an
            // empty port name with pin 2 gives "P2".
            get => $"P{PortName}{Number}";
        }
    }

    public class Port
    {
        public List<Pin> Pins { get; set; } = new List<Pin>();

        public Port() { }

        public Port(string Name, int PinCount)
        {
            name = Name;
            // Pins are numbered 0 to PinCount-1, and a PinCount of zero or less leaves the list
            // empty.
            for (int i = 0; i < PinCount; i++)
            {
                Pin p = new Pin(Name, i);
                Pins.Add(p);
            }
        }

        string name = string.Empty;
    }

    public class PortsState
    {
        public List<Port> Ports { get; set; } = new List<Port>();

        public PortsState() { }

        /// <summary>
        /// Keeps the caller's list reference itself, so later changes to that list show up here.
        /// </summary>
        public PortsState(List<Port> ports) {
            Ports = ports;
        }
    }
}
