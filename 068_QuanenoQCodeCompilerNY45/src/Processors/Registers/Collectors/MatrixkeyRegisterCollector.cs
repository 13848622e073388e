/*
 * Builds the register groups needed for matrix-key scanning from the pin mappings and the options.
 * Each distinct matrix output pin except VDD gets a group on its own matrix page. That group holds
 * the pin's registers for every input port in use. Then, if the chip group is known and any matrix
 * pin exists, one shared group is added on MKEY_PAGE. Collect appends to the field list, so a
 * second call adds the groups again.
 */
namespace Quaneno.QCode.Compiler.NY45.Processors.Registers.Collectors
{
	using Quaneno.Core;
	using Quaneno.QCode;
	using Quaneno.QCode.Compiler.NY45;
	using Quaneno.QCode.Compiler.NY45.Services;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	internal class MatrixkeyRegisterCollector : IRegisterCollector
    {
        private List<RegisterGroup> result = new List<RegisterGroup>();

        public void Collect(IServiceProvider provider)
        {
            var ioInfo = provider.GetService<IOPinMappings.INY45IoInfo>();

            // Ports come from the second element of each mapping, with GND and VDD excluded;
            // Distinct means several pins on one port contribute that port once.
            var micronPortList = ioInfo.MatrixPins.Where(o => o.Item2 != PinName.GND && o.Item2 != PinName.VDD)
                .Select(o => o.Item2.Port).Distinct();
            //matrix output regiser
            foreach (var outputPinName in ioInfo.MatrixPins.Select(o => o.Item1).Distinct())
            {
                // A VDD output gets no group at all.
                if (outputPinName == PinName.VDD) continue;
                var regsiterNames = new List<RegisterName>();

                foreach (var micronPort in micronPortList)
                {
                    // Each output pin's list concatenates its registers for all ports in use, so
                    // two ports give two sets in one group.
                    regsiterNames.AddRange(RegisterName.GetMatrixRegisters(outputPinName, micronPort));
                }
                result.Add(new RegisterGroup(RegisterPage.GetMatrixPageBy(outputPinName), regsiterNames.ToArray()));
            }

            //matrix common register
            var optionService = provider.GetService<IOptionService>();
            if (optionService.ChipGroup != Quaneno.QCode.ChipGroup.UNKNOWN && ioInfo.MatrixPins.Any())
            {
                var registerNames = new List<RegisterName>();
                registerNames.Add(RegisterName.R_MKEY_Status); //a state register for all ports

                var matrixTableCount = (int)optionService.GetValue(OptionId.MatrixScanDelayTableCount);
                var matrixScanDelay = (MatrixScanDelay)optionService.GetValue(OptionId.MatrixScanDelay);
                // The delay-sync register is needed when either a delay table exists or the scan
                // delay is nonzero; for example, a count of 0 with Delay0ms leaves only the status
                // register.
                if (matrixTableCount != 0 || matrixScanDelay != MatrixScanDelay.Delay0ms)
                {
                    registerNames.Add(RegisterName.R_MKEY_DlySync);
                }
                if (registerNames.Any())
                    result.Add(new RegisterGroup(RegisterPage.MKEY_PAGE, registerNames.ToArray()));
            }
        }

        public IEnumerable<RegisterGroup> Results
        {
            get { return this.result; }
        }
    }
}
