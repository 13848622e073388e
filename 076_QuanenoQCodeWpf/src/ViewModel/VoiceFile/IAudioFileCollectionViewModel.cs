/*
 * Declares a single parameterless ScrollToView event for listeners to handle.
 */
using System;

namespace Quaneno.QCode.Wpf.ViewModel.VoiceFile
{
    interface IAudioFileCollectionViewModel
    {
        event System.Action ScrollToView;
    }
}
