using System;
using System.Collections.Generic;
using Quaneno.Action.Core;
using Quaneno.NorriTec.Core;
using System.Collections.ObjectModel;
using Quaneno.NorriTec.Gui.ActionWindow;

#region Using namespaces

#endregion

namespace Quaneno.NorriTec.Project
{
    /// <summary>
    /// Represents a project for reading data into it.
    /// </summary>
    public interface IProject : IProjectHandle, IDisposable
    {
        /// <summary>
        /// Gets or sets the file path of the project.
        /// </summary>
        /// <returns>The file path of the file in the project</returns>
        String FilePath { get; set; }
        /// <summary>
        /// Gets the directory of the project.
        /// </summary>
        /// <returns>The diretory of the project</returns>
        String Directory { get; }
        /// <summary>
        /// Gets the IC series of the project.
        /// </summary>
        /// <returns>The IC series of the project</returns>
        IcSeries IcName { get; }

        /// <summary>
        /// Get pin settings.
        /// </summary>
        /// <returns>pins setting</returns>
        NY1OptionInfo Settings { get; }
        /// <summary>
        /// Gets a read only list of the sections the the project contains.
        /// </summary>
        /// <returns>Read only lsit of sections the project contains.</returns>
        ReadOnlyCollection<ISection> Sections { get; }

        /// <summary>
        /// One script per pin.
        /// </summary>
        List<IScript> Pins { get; }

        /// <summary>
        /// Descriptive data for the project file.
        /// </summary>
        ProjectInformation Informations { get; }

        /// <summary>
        /// Determines if the project contains a section by the specified section name.
        /// </summary>
        /// <param name="sectionName">The name of the section being looked for</param>
        /// <returns>True if the project contains the specified section; False otherwise.</returns>
        Boolean ContainsSection(String sectionName);

        /// <summary>
        /// Determines all channels in output pins.
        /// </summary>
        /// <returns>True if all channels are in output pins; False otherwise.</returns>
        Boolean IsAllOutputPins();
    }
}
