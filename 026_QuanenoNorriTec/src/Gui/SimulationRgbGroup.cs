/*
 * Names a group of pin simulation settings; Name starts empty and Pins as an empty list, so
 * neither is null by default.
 */
using System.Collections.Generic;
using Quaneno.NorriTec.Gui.SettingsGridViewControl;
using SimulationSetting = Quaneno.NorriTec.Gui.SettingsGridViewControl.PinSimulationSetting;

namespace Quaneno.NorriTec.Gui
{
    public class SimulationRgbGroup
    {
        public string Name { get; set; } = string.Empty;
        public List<SimulationSetting> Pins { get; set; } = new List<SimulationSetting>();
    }
}
