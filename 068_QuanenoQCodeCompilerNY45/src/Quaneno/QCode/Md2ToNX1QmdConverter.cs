/*
 * Converts a single-file Md2 resource into a .qmd file for the X1 chip family through the
 * IQcConvertMd2ToQmd service, then lists the labels of the MDB entries held by QCodeProgramOld.
 * Support pairs a SingleFileResource with Md2ToNX1ConvertConfig, and Convert casts to those types
 * before DoConvert runs. MyOutputProvider sends only the stream whose extension matches the random
 * .qmd target to disk and puts the rest in memory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaneno.Resources;
using System.IO;
using Quaneno.QCode;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.NY45.Model;

namespace Quaneno.QCode
{
    using Resource = Quaneno.Resources.Resource;
    namespace Compiler
    {
        namespace NY45
        {
            namespace QcConverter
            {
                namespace Resources
                {
                    class Md2ToNX1QmdConverter : AbstractResourceConverter
                    {
                        /// <summary>
                        /// Only the requested name's extension is used. A match opens the random
                        /// target with FileMode.Create, which truncates any earlier content. Any
                        /// other extension returns a MemoryStream that is not kept.
                        /// </summary>
                        class MyOutputProvider : Quaneno.Core.IOutputStreamProvider
                        {
                            string fileName;
                            public MyOutputProvider(string fileName)
                            {
                                this.fileName = fileName;
                            }

                            public System.IO.Stream Open(string fileName)
                            {
                                if(Path.GetExtension(this.fileName) == Path.GetExtension(fileName))
                                    return File.Open(this.fileName, FileMode.Create, FileAccess.ReadWrite);
                                else
                                    return new MemoryStream();
                            }
                        }
                        protected override bool Support(Resource src, Quaneno.Resources.ResourceConvertConfig config)
                        {
                            return src is SingleFileResource && config is Md2ToNX1ConvertConfig;
                        }

   
                        protected override IResourceConvertResult Convert(Resource src, Quaneno.Resources.ResourceConvertConfig config, Quaneno.Resources.ConvertContext context)
                        {
                            return DoConvert(src as SingleFileResource, config as Md2ToNX1ConvertConfig, context);
                        }
                        private IResourceConvertResult DoConvert(SingleFileResource src, Md2ToNX1ConvertConfig config, Quaneno.Resources.ConvertContext context)
                        {
                            // The random name's .qmd extension is what MyOutputProvider matches
                            // against.
                            IRandomFilenameService randomFilenameService = context.Provider.GetService<IRandomFilenameService>();
                            string qmdtarget = randomFilenameService.GetRandomName(".qmd");



                            IQcConvertMd2ToQmd handle = context.Provider.GetService<IQcConvertMd2ToQmd>();
                            // X1 settings: a 16 MHz clock, MIDI channel 4, and the output sample
                            // rate from the config. Unlike the IxbeZo path, no external idb3 name
                            // is passed.
                            QcConvertMd2ToQmdConfig handleConfig = new QcConvertMd2ToQmdConfig()
                            {
                                SourceFileName = src.SourceFileName,
                                TargetFamily = ChipFamily.X1,
                                OutputStreamProvider = new MyOutputProvider(qmdtarget),
                                SystemClockInMHz = 16,
                                MidiChannel = 4,
                                OutputSampleRate = config.MidiOutputSampleRate
                            };
                            bool success = handle.Convert(handleConfig);
                            // MDB entries are read from QCodeProgramOld after the service has run.
                            IQCodeMdbFile Mdbfile = context.Provider.GetService<QCodeProgramOld>().MdbFile;

                            // Success reflects only the service's return value, and the output
                            // name is set even on failure.
                            Md2ConvertResult result = new Md2ConvertResult() {Success = success,OutputFileName = qmdtarget };

                            // Adds one label per entry in enumeration order, keeping duplicates.
                            foreach (KeyValuePair<string, IQCodeMdbFileEntry> pair in Mdbfile.Entries)
                            {
                                result.AddMidiFile(pair.Value.Label);
                            }

                            return result;
                        }

                    }
                }
            }
        }
    }
}
