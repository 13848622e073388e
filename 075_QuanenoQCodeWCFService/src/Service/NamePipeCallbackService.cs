/*
 * Client-side callback that raises SentFileInfoEvent, with itself as sender, for each
 * ApplicationInfo the server pushes.
 */
using System;
using Quaneno.QCode.WCFService.Model;

namespace Quaneno.QCode.WCFService.Service
{
    public class NamePipeCallbackService : INamedPipeCallbackService
    {
        public event Action<object, ApplicationInfo> SentFileInfoEvent;

        public void SentFileInfo(ApplicationInfo info)
        {
            SentFileInfoEvent?.Invoke(this, info);
        }
    }
}
