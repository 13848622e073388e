/*
 * Checks LED strip files: each path must exist and must be read by SignalFileManager as an
 * LEDStripFile. Each accepted path becomes a LedStripModel entry. The list overload runs the
 * single-file check for each path and gathers the localized failure messages, keyed by path.
 */
using Quaneno.Gui.UpdateableResource.Model;
using Quaneno.Signal;
using Quaneno.Signal.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Quaneno.Gui.UpdateableResource.Service
{
    internal class LedStripService
    {
        /// <summary>
        /// The callback is called once, after all paths, with a dictionary that is empty when every
        /// file passed; a failing path listed twice is recorded once, with its first message.
        /// </summary>
        public List<LedStripModel> Read(Action<Dictionary<string, string>> callBack, List<string> fileList)
        {
            var models = new List<LedStripModel>();
            var exceptionMessage = new Dictionary<string, string>();

            foreach (var path in fileList)
            {
                var failureMessage = string.Empty;
                var ledModel = Read(a =>
                {
                    failureMessage = a;
                }, path);

                if (ledModel == null)
                {
                    if (!exceptionMessage.ContainsKey(path))
                        exceptionMessage.Add(path, failureMessage);

                    continue;
                }
                models.Add(ledModel);
            }

            callBack(exceptionMessage);
            return models;
        }

        public LedStripModel Read(Action<string> callBack, string filePath)
        {
            // The message dictionary follows the current thread culture; cultures other than zh-TW
            // and zh-CN load the en-US messages.
            var lanType = WpfLanguageService.ConvertLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.Name);
            var si = new WpfLanguageService().GetResourceDictionary(lanType, @"/Quaneno.Gui.UpdateableResource;component/Language", "NYUDRUIMessage");

            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                var msg0 = string.Format(si["UDRUiM0009"].ToString(), filePath);
                callBack(msg0);
                return null
                        ;
            }

            // A default CancellationToken is never cancelled, so this read cannot be cancelled.
            var config = new SignalReadConfigure(new CancellationToken())
            {
                FileType = Quaneno.Core.FileType.Led
            };
            var file = SignalFileManager.Read(filePath, config);

            if (!(file.SignalFile is LEDStripFile))
            {
                var msg = string.Format(si["UDRUiM0010"].ToString(), filePath);
                callBack(msg);
                return null;
            }

            // On success the callback is not called.
            var model = new LedStripModel
            {
                FilePath = filePath,
                Exists = true
            };

            return model;
        }
    }
}
