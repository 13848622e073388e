using System;
using Quaneno.Action.Core;
using Quaneno.NorriTec.Core;

#region Using namespaces

#endregion

namespace Quaneno.NorriTec.Project
{
    /// <summary>
    /// Represents a handle for operating project.
    /// </summary>
    public interface IProjectHandle
    {
        /// <summary>
        /// Adds a section to the end of the sections.
        /// </summary>
        /// <param name="section">Added section</param>
        /// <returns>True if adds section to project successed; False otherwise</returns>
        /// <exception cref="T:System.ArgumentNullException">section is null </exception>
        /// <exception cref="T:System.ArgumentException">section is existed or channel is 0 </exception>
        Boolean AddSection(ISection section);

        /// <summary>
        /// Starts a new project for the given chip. Returns false if the project could not be
        /// created.
        /// </summary>
        Boolean Create(IcSeries icName);

        /// <summary>
        /// Inserts an element into the project at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which the section should be inserted.</param>
        /// <param name="srcSection">The section to insert.</param>
        /// <returns>True is insert element is successed; False otherwise</returns>
        Boolean InsertSectionAt(Int32 index, ISection srcSection);

        /// <summary>
        /// Returns false if the file could not be loaded.
        /// </summary>
        Boolean Load(String filePath);

        /// <summary>
        /// Removes the section file in project.
        /// </summary>
        /// <param name="section">The file of the section are going to remove</param>
        /// <returns>True if a file is successfully removed; False otherwise</returns>
        /// <exception cref="T:System.ArgumentNullException">section is null</exception>
        Boolean RemoveSection(ISection section);

        /// <summary>
        /// Checks the project and sets the DisCc option from the result.
        /// </summary>
        void CheckAndSetDisCc();
        /// <summary>
        /// Clears all of the sections in the project.
        /// </summary>
        void ClearSection();

        /// <summary>
        /// Creates the sentences for a pin's second page.
        /// </summary>
        void CreatePage1Sentence();

        /// <summary>
        /// Creates or removes a pin's pages by pin name, as listed in PinNames.
        /// </summary>
        void CreatePinPage(String pinName);

        void DeletePinPage(String pinName);

        /// <summary>
        /// Sets the initial on or off state of each channel.
        /// </summary>
        void InitailizeChannelOnOff();
 
        /// <summary>
        /// Renames the section. Steps refer to sections by SectionName, so those references depend
        /// on the new name.
        /// </summary>
        void RenameSection(String oldName, String newName);

        void Save();

        void SaveAs(String filePath);

        /// <summary>
        /// Number of channels on the output pins.
        /// </summary>
        Int32 GetOutputChannelCount();
    }
}
