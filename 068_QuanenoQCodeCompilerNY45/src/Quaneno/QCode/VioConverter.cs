/*
 * Writes a copy of a .vio action file under a new random name, with the marks of every channel
 * removed. NoMarkVioConvertConfig selects this converter. The new name keeps the source's
 * extension. Any exception while loading, clearing or saving is caught and becomes an error
 * message, which leaves Success false and no output name.
 */
using System;
using Quaneno.Resources;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Compiler.Util;
using Quaneno.QCode.Compiler.Service;
using System.IO;
using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.QCode.Compiler.Resources;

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
                    class VioConverter : AbstractResourceConverter
                    {
                        protected override bool Support(Resource src, ResourceConvertConfig config)
                        {
                            return src is SingleFileResource && config is NoMarkVioConvertConfig;
                        }
      
                        protected override Quaneno.Resources.IResourceConvertResult Convert(Resource src, Quaneno.Resources.ResourceConvertConfig config,
                            Quaneno.Resources.ConvertContext context)
                        {
                            string oldFileName = (src as SingleFileResource).SourceFileName;

                            IRandomFilenameService randomFilenameService = context.Provider.GetService<IRandomFilenameService>();
                            // Keeps the source extension, so a.vio gives a random name ending in
                            // .vio.
                            string newFileName = randomFilenameService.GetRandomName(Path.GetExtension(oldFileName));

                            // Starts unsuccessful; only the end of the try path sets Success and
                            // the output name.
                            SingleOutputConvertResult result = new SingleOutputConvertResult();
                            try
                            {
                                VioFile vioFile = new VioFile(oldFileName);
                                foreach(IChannel channel in vioFile.Channels)
                                {
                                    // The channels are kept, and only their Marks collections are
                                    // emptied before saving.
                                    channel.Marks.Clear();
                                }
                                vioFile.SaveAs(newFileName);
                            }
                            catch(Exception ex)
                            {
                                // The source name and the exception message go into the text,
                                // giving for example "convert file a.vio error: " followed by the
                                // message.
                                result.ErrorMsgs.Add(string.Format("convert file {0} error: {1}", oldFileName, ex.Message));
                                return result;
                            }
                            result.Success = true;
                            result.OutputFileName = newFileName;
                            return result;
                        }
                    }
                }
            }
        }
    }
}
