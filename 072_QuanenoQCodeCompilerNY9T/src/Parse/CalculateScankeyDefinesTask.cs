/*
 * Derives scan-key data from the program's I/O pin mapping. Each pin used as direct input or touch
 * adds a port number to trValues. Direct-input pins alone are then grouped into per-port bitmasks.
 * Each ASSP0 to ASSP5 port with at least one such pin is then appended to keyPortValues in port
 * order. Both lists are appended to and not cleared first.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY9T.Model;
using Quaneno.QCode.Compiler.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QCode.Compiler.NY9T.Parse
{
    internal class CalculateScankeyDefinesTask : IExecutionTask
    {
        public IProgressHandler Progress { get; set; } = new NullProgressHandler();

        private IServiceProvider provider;

        public CalculateScankeyDefinesTask(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public void Execute()
        {
            var program = provider.GetService<QCodeProgram>();

            // Get out the touch pins
            Func<Pin, int> convertPinToStableAPort = o => (int)o.Port * 4 + o.Feet + 1;
            // The number is Port * 4 + Feet + 1; a port whose enum value is 2 with feet 3 gives
            // 2*4+3+1 = 12. Pins that map to the same number are added again.
            foreach (var pin in program.IOPinMapping.Pins.Where(
                o => o.Usage == NY9TSpecialUsage.DIRECT_INPUT || o.Usage == NY9TSpecialUsage.TOUCH))
            {
                var port = convertPinToStableAPort(pin);
                program.trValues.Add(port);
            }

            // Get out the keypad input ports
            var portValues = new Dictionary<MicronPort, int>();
            foreach (var pin in program.IOPinMapping.Pins.Where(
                o => o.Usage == NY9TSpecialUsage.DIRECT_INPUT))
            {
                var pins = 0;
                if (portValues.ContainsKey(pin.Port))
                {
                    pins = portValues[pin.Port];
                }
                // Each direct-input pin sets bit Feet in its port's mask; feet 0 and 2 on one port
                // give 0b101 = 5.
                pins |= 1 << pin.Feet;
                portValues[pin.Port] = pins;
            }

            // ++port walks the enum's underlying values from ASSP0 to ASSP5, so ports are listed
            // in that order whatever order the pins came in. Only which ports appear is kept, not
            // their masks.
            for (MicronPort port = MicronPort.ASSP0; port <= MicronPort.ASSP5; ++port)
            {
                if (portValues.ContainsKey(port))
                {
                    program.keyPortValues.Add(port);
                }
            }
        }
    }
}
