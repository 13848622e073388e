using Quaneno.Core;

#region Using namespaces

#endregion

namespace Quaneno.NorriTec.Gui.SettingsGridViewControl
{
    /// <summary>
    /// Simulation color property.
    /// </summary>
    public enum SimulationColor
    {
        /// <summary>
        /// Red color.
        /// </summary>
        Red = 0,
        /// <summary>
        /// Green color.
        /// </summary>
        Green = 1,
        /// <summary>
        /// Blue color.
        /// </summary>
        Blue = 2,
    }
}
