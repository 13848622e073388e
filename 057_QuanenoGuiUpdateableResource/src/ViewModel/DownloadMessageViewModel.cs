using System;
using System.Collections.Generic;
using GalaSoft.MvvmLight;
using Quaneno.Gui.UpdateableResource.Model.Download;

namespace Quaneno.Gui.UpdateableResource.ViewModel
{
    /// <summary>
    /// The message area of the IAP downloader: shows the latest status text, one line per message.
    /// </summary>
    public class DownloadMessageViewModel : ViewModelBase
    {
        public DownloadMessageModel Message { get; } = new DownloadMessageModel();

        public void DownloadMessageChanged(string message)
        {
            Message.Message = message;
        }

        public void DownloadMessageChanged(List<string> messages)
        {
            Message.Message = messages == null ? string.Empty : string.Join(Environment.NewLine, messages);
        }

        public void Clear()
        {
            Message.Message = string.Empty;
        }
    }
}
