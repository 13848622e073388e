/*
 * Declares recording settings: a VoiceEncodingAlgorithm and an Erase flag.
 */
using Quaneno.Core;

namespace Quaneno.QCode.Wpf.ViewModel.Record
{
    interface IRecordViewModel
    {
        VoiceEncodingAlgorithm Algorithm { get; set; }
        bool Erase { get; set; }
    }
}
