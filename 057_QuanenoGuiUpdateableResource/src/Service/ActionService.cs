/*
 * Turns file paths into action rows. ReadVioList loads each path as a VioFile and records a
 * localized error message for each path that fails. ConvertActionModel then flattens the loaded
 * files into one ActionModel per channel, with the channel's end time rounded up.
 */
using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.Gui.UpdateableResource.Enum;
using Quaneno.Gui.UpdateableResource.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Quaneno.Gui.UpdateableResource.Service
{
    class ActionService
    {
        public List<VioFile> ReadVioList(ref Dictionary<string, string> messageDictionary, List<string> filePaths)
        {
            var languageService = new WpfLanguageService();
            var language = WpfLanguageService.ConvertLanguage(Thread.CurrentThread.CurrentCulture.Name);
            // The message table is looked up once, for the current thread's culture, and reused
            // for every failing path.
            var dictionary = languageService.GetResourceDictionary(language, "/Quaneno.Gui.UpdateableResource;component/Language", "NYUDRUIMessage");
            var vioList = new List<VioFile>();

            foreach (var filePath in filePaths)
            {
                try
                {
                    var vio = new VioFile(filePath);
                    vioList.Add(vio);
                }
                catch (Exception)
                {
                    // Any exception while loading counts as a failure. The path is left out of the
                    // result, and its message goes into the caller's dictionary keyed by path, so
                    // a path already present there makes Add throw.
                    var message = string.Format(dictionary["UDRUiM0010"].ToString(), filePath);
                    messageDictionary.Add(filePath, message);
                }
            }
            return vioList;
        }

        public List<ActionModel> ConvertActionModel(List<VioFile> vioList)
        {
            var actionList = new List<ActionModel>();
            foreach(var vio in vioList)
            {
                foreach(var channel in vio.Channels)
                {
                    var action = new ActionModel()
                    {
                        FilePath = vio.FilePath,
                        Label = channel.Label,
                        Name = channel.Name,
                        Exists = true
                    };

                    try
                    {
                        // Time is the last node's time rounded up, so 2.3 becomes 3. A channel
                        // with no nodes gets 0.
                        var time = (int)Math.Ceiling(channel.Nodes.LastOrDefault()?.Time ?? 0);
                        action.Time = time;
                    }
                    catch(Exception e)
                    {
                        // If this fails, the action is still added and keeps whatever Time it was
                        // created with.
                        _ = e.Message;
                    }
                    actionList.Add(action);
                }
            }
            return actionList;
        }
    }
}
