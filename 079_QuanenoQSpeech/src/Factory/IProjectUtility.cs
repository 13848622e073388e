/*
 * Declares one operation that replaces one QSpeechProject with another through an XmlDataProvider
 * and returns a bool.
 */
using System.Windows.Data;

namespace Quaneno.QSpeech.Factory
{
    interface IProjectUtility
    {
        bool ReplaceQSpeechProject(Core.QSpeechProject originProject, Core.QSpeechProject destProject, XmlDataProvider xmlDataProvider);
    }
}
