/*
 * Turns one source file into one object file for a given mask ROM id. The constructor looks up the
 * ROM body, then picks a voice-file loader and an object-file writer by the body's family. Build
 * then loads the source and hands it to that writer with the target path, id, client, host tool
 * and label.
 */
namespace Quaneno.Assembly.ResourceConverter
{
    using System;
    using System.IO;
    using Quaneno.Assembly.ResourceConverter.Factorys;
    using Quaneno.Assembly.ResourceConverter.Files;
    using Quaneno.Core;

    internal class Builder
    {
        private readonly string _client;
        private readonly string _hostTool;
        private readonly string _destFile;
        private readonly IFileFactory _fileFactory;
        private readonly MaskRomId _icbody;
        private readonly string _label;
        private readonly IObjectFileOutput _objectFileOutput;
        private readonly string _srcFile;

        /// <summary>
        /// The lookups run here, so an id whose family has no loader fails with
        /// NotSupportedException before the source file is opened.
        /// </summary>
        public Builder(string srcFile, string destFile, MaskRomId icbody, string client, string hostTool, string label)
        {
            this._srcFile = srcFile;
            this._destFile = destFile;
            this._icbody = icbody;
            this._client = client;
            this._hostTool = hostTool;
            this._label = label;

            IMaskRom romBody = MaskRomManager.GetBody(icbody);

            this._fileFactory = FileFactoryCreator.Create(romBody.Family);
            this._objectFileOutput = ObjectFileOutputFactory.Create(romBody.Family);

            if (this._fileFactory == null)
            {
                throw new NotSupportedException("not support icbody");
            }
        }

        public void Build()
        {
            IVoiceFile file = this._fileFactory.LoadVoiceFile(this._srcFile);
            this._objectFileOutput.Write(file, this._destFile, this._icbody, this._client, this._hostTool, this._label);
        }
    }
}
