/*
 * Internal contract for saving a QToneProject to a path or stream and exporting a project.
 * releaseStream and copyFile default to true.
 */
using Quaneno.Audio.Encode;
using Quaneno.Audio.Encode.NY3;
using Quaneno.Bin;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Html;
using Quaneno.MIDIConverter.NY2;
using Quaneno.QTone.Core.Collection;
using Quaneno.QTone.Core.Rules;
using System.IO;
using System.Xml.Serialization;

namespace Quaneno.QTone.Core
{
    internal interface IProjectWriter
    {
        void Write(string path, QToneProject project);
        void Write(Stream stream, QToneProject project, bool releaseStream = true);
        bool Export(string projectPath, string outProjectDirectoryOrOutProjectPath, bool copyFile = true,
            string outputResourceDirectory = "");
    }
}
