using System;
using System.Drawing;

namespace Quaneno.NorriTec.Gui.SentencesEditor
{
    /// <summary>
    /// Represents the method that will used to get the step information.
    /// </summary>
    /// <param name="Sender">EventHandler.Sender</param>
    /// <param name="Argument">EventArgs.e</param>
    /// <returns>Point.X: Step Index; Point.Y: Effect Output</returns>
    public delegate Point GetStepInformationEventHandler(object Sender, EventArgs Argument);
}
