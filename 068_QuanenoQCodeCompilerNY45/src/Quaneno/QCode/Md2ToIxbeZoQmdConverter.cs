/*
 * Converts a single-file Md2 resource into a .qmd file for the Y5Plus chip family by delegating to
 * the IQcConvertMd2ToQmd service, then collects the labels of the entries in the program's MDB
 * file. Support accepts only a SingleFileResource paired with Md2ToIxbeZoConvertConfig, and
 * Convert casts to those types before DoConvert does the work. DoConvert gets every service from
 * the context's provider: a random target name, the shared convert settings, the Md2 service and
 * QCodeProgramOld for the MDB entries. MyOutputProvider decides which of the service's streams
 * reach disk.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Quaneno.Resources;
using System.IO;
using Quaneno.QCode;
using Quaneno.Core;
using Quaneno.QCode.Compiler.Service;
using Quaneno.QCode.Compiler.QcConverter;
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.Model;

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
                    class Md2ToIxbeZoQmdConverter : AbstractResourceConverter
                    {
                        /// <summary>
                        /// Only the extension of the requested name matters. A name whose extension
                        /// matches the target's (.qmd) opens the target file with FileMode.Create,
                        /// which truncates it. Any other extension gets a MemoryStream that this
                        /// provider does not keep. For example, Open("x.qmd") writes the random
                        /// target, while Open("x.log") goes to memory.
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
                                if (Path.GetExtension(this.fileName) == Path.GetExtension(fileName))
                                    return File.Open(this.fileName, FileMode.Create,FileAccess.ReadWrite);
                                else
                                    return new MemoryStream();
                            }
                        }
                        protected override bool Support(Resource src, Quaneno.Resources.ResourceConvertConfig config)
                        {
                            return src is SingleFileResource && config is Md2ToIxbeZoConvertConfig;
                        }

                        protected override IResourceConvertResult Convert(Resource src, Quaneno.Resources.ResourceConvertConfig config, Quaneno.Resources.ConvertContext context)
                        {
                            return DoConvert(src as SingleFileResource, config as Md2ToIxbeZoConvertConfig, context);
                        }
                        /// <summary>
                        /// The MDB labels are gathered whatever the service returns, so a failed
                        /// result can still list entries.
                        /// </summary>
                        private IResourceConvertResult DoConvert(SingleFileResource src, Md2ToIxbeZoConvertConfig config, Quaneno.Resources.ConvertContext context)
                        {
                            IServiceProvider provider = context.Provider;
                            IRandomFilenameService randomFilenameService = provider.GetService<IRandomFilenameService>(); 
                            // The .qmd extension of this name is what MyOutputProvider compares
                            // against when deciding which stream goes to disk.
                            string qmdtarget = randomFilenameService.GetRandomName(".qmd");
                            // The external idb3 name given to the service comes from this shared
                            // service, not from the config argument.
                            IQcConvertConfig qcConvertConfig = provider.GetService<IQcConvertConfig>(); 

                            IQcConvertMd2ToQmd handle = provider.GetService<IQcConvertMd2ToQmd>();

                            // Y5Plus settings are fixed here: a 2 MHz system clock and MIDI
                            // channel 4.
                            QcConvertMd2ToQmdConfig handleConfig = new QcConvertMd2ToQmdConfig() 
                                { 
                                    SourceFileName = src.SourceFileName, 
                                    TargetFamily = ChipFamily.Y5Plus, 
                                    OutputStreamProvider = new MyOutputProvider(qmdtarget),
                                    SystemClockInMHz = 2, 
                                    MidiChannel = 4,
                                    ExternalIdb3FileName = qcConvertConfig.ExternalIdb3FileName
                                };

                            bool success = handle.Convert(handleConfig);
                            // The MDB file is read from the QCodeProgramOld service after Convert
                            // returns, so the labels are whatever that service holds at this
                            // point.
                            IQCodeMdbFile Mdbfile = provider.GetService<QCodeProgramOld>().MdbFile;


                            // Success is only the service's return value, and the output name is
                            // set even when it is false.
                            Md2ConvertResult result = new Md2ConvertResult() { Success = success, OutputFileName = qmdtarget };

                            // Adds one label per entry, in the dictionary's enumeration order, and
                            // keeps labels repeated across entries.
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
