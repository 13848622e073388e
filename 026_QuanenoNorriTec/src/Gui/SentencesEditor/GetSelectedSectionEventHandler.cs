using System;
using Quaneno.Action.Core;

namespace Quaneno.NorriTec.Gui.SentencesEditor
{
    /// <summary>
    /// Represents the method that will used to handle BazierRoundedRectangleEditor.GetSelectedSection
    /// </summary>
    /// <param name="Sender">EventHandler.Sender</param>
    /// <param name="Argument">EventArgs.e</param>
    /// <returns>Selected section</returns>
    public delegate ISection GetSelectedSectionEventHandler(object Sender, EventArgs Argument);
}
