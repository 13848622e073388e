/*
 * Assembles the SPI data image. It creates an empty SPI project, appends user-defined sections in
 * a fixed order (header, each sentence file, all pictures, each circle-stepping pattern), then
 * builds the project into SPI.bin in the working directory. Section inputs are files that earlier
 * generator steps registered with IResourceService, looked up by model object. Each private helper
 * wraps one ISpiInvoker call; on failure it marks the result not ok with a message, and all but
 * createEmpty append the encoder's LastErrorMessage. Execute stops at the first failure. Progress
 * moves through bands: 0–10 for setup, 10–25 for sentences, up to 55 for pictures, 60 after
 * patterns and 100 after the build.
 */
using System;
using Quaneno.Core;
using Quaneno.QFan.Converter.Services;
using Quaneno.QFan.Converter.Utility;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps
{
    class InvokeSpiEncoder : IConvertStep
    {
        #region IConvertStep members

        public int ProgressFactor
        {
            get { return 50; }
        }

        public bool Execute(IServiceProvider provider, Quaneno.Core.IProgressHandler progress, ConvertResult result)
        {
            IFileService files = ServiceProviderHelper.GetService<IFileService>(provider);
            ISpiInvoker spiencoder = ServiceProviderHelper.GetService<ISpiInvoker>(provider);
            IResourceService results = ServiceProviderHelper.GetService<IResourceService>(provider);
            QFanModel model = ServiceProviderHelper.GetService<IConvertConfig>(provider).Model;

            progress.ProgressChange(0, "Invoking SPI_Encoder.");

            string spiPrjFileName = files.TargetSpiProjectFileName;
            
            // Every later call adds to the project file created here, so this must succeed first.
            if (!createEmpty(spiPrjFileName, spiencoder, result)) return false;
            progress.ProgressChange(5);
            
            if (!addHeader(spiPrjFileName, results.HeaderFile, spiencoder, result)) return false;
            progress.ProgressChange(10);

            // (1) Sentence data
            IncrementProgressHandler handler = new IncrementProgressHandler(
                new RangeProgressHandler(progress, 10, 25), results.SentenceResultFiles.Count());
            // Each sentence file becomes its own section, in the order IResourceService lists
            // them.
            foreach (string sentence in results.SentenceResultFiles)
            {
                if (!addTable(spiPrjFileName, sentence, spiencoder, result)) return false;
                handler.ProgressChange(100);
            }
            progress.ProgressChange(25);
            // (2) Picture data
            var pictures = from pic in model.Pictures
                           from p in pic is VixenPicture ? ((pic as VixenPicture).Pictures) : new IPicture[] { pic }.AsEnumerable()
                           select p;
            // Pictures are flattened in the same order ModelInfoCollector numbers them, each
            // VixenPicture contributing its sub-pictures. All the resulting files go in one
            // section call.
            if (!addPictures(spiPrjFileName, from pic in pictures select results.GetResult(pic), spiencoder, result)) return false;
            handler.ProgressChange(100);
            progress.ProgressChange(55);
            // (3) Circle Stepping Pattern data
            foreach (var s in model.ActionTable)
            {
                // One section is added per CircleSteppingAction, walking sentences and then
                // actions in table order. This is the order ModelInfoCollector used to give them
                // ids from 1.
                foreach (var steppingAction in from step in s
                                               where step is CircleSteppingAction
                                               select step as CircleSteppingAction)
                {
                    string output = results.GetResult(steppingAction);
                    if (!addCircleSteppingPatterns(spiPrjFileName, output, spiencoder, result)) return false;
                }
            }
            progress.ProgressChange(60);

            // build
            string targetSpiBinFileName = Path.Combine(files.WorkingDirectory,"SPI.bin");
            // Encoder progress during the build goes to a NullProgressHandler, so progress jumps
            // from 60 to 100.
            if(!build(spiPrjFileName, targetSpiBinFileName, spiencoder, result)) return false;
            progress.ProgressChange(100);
            
            // Ok is set explicitly on success, overwriting whatever earlier steps left there.
            result.Ok = true;
            return true;
        }
      
        #endregion

        /// <summary>
        /// OutputSink is held for the whole call. The empty project is always created for the NX12F
        /// family whatever the model's body, and its failure message carries no encoder error text.
        /// </summary>
        private bool createEmpty(string spiPrjFileName, ISpiInvoker spiencoder, ConvertResult result)
        {
            using (new OutputSink())
            {
                bool ret = spiencoder.GenerateEmptyProjectFile(spiPrjFileName, ChipFamily.NX12F);
                if (!ret)
                {
                    result.Ok = false;
                    result.Message = Messages.Get(MessageId.CONVERT_SPI_ENC_CREATE_EMPTY_FAIL);
                }
                return ret;
            }
        }
        
        private bool addHeader(string spiPrjFileName, string headerFileName, ISpiInvoker spiencoder, ConvertResult result)
        {
            bool ret = spiencoder.AddUserDefineSection(spiPrjFileName, new string[] { headerFileName }, 0);
            if (!ret)
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.CONVERT_SPI_ADD_FAIL) + spiencoder.LastErrorMessage;
            }
            return ret;
        }

        /// <summary>
        /// picFileNames is the LINQ query built in Execute, so it is enumerated only when the
        /// encoder reads it.
        /// </summary>
        private bool addPictures(string spiPrjFileName, IEnumerable<string> picFileNames, ISpiInvoker spiencoder, ConvertResult result)
        {
            bool ret = spiencoder.AddUserDefineSection(spiPrjFileName, picFileNames, 0);
            if (!ret)
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.CONVERT_SPI_ADD_FAIL) + spiencoder.LastErrorMessage;
            }
            return ret;
        }

        private bool addTable(string spiPrjFileName, string sentenceFileName, ISpiInvoker spiencoder, ConvertResult result)
        {
            bool ret = spiencoder.AddUserDefineSection(spiPrjFileName, new string[] { sentenceFileName }, 0);
            if (!ret)
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.CONVERT_SPI_ADD_FAIL) + spiencoder.LastErrorMessage;
            }
            return ret;
        }

        private bool addCircleSteppingPatterns(string spiPrjFileName, string patternFileName, ISpiInvoker spiencoder, ConvertResult result)
        {
            bool ret = spiencoder.AddUserDefineSection(spiPrjFileName, new string[] { patternFileName }, 0);
            if (!ret)
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.CONVERT_SPI_ADD_FAIL) + spiencoder.LastErrorMessage;
            }
            return ret;
        }

        private bool build(string spiPrjFileName, string targetSpiBinFileName, ISpiInvoker spiencoder, ConvertResult result)
        {
            bool ret = spiencoder.BuildProject(spiPrjFileName, targetSpiBinFileName, new NullProgressHandler());
            if (!ret)
            {
                result.Ok = false;
                result.Message = Messages.Get(MessageId.CONVERT_SPI_FAIL) + spiencoder.LastErrorMessage;
            }
            return ret;
        }
    }
}
