/*
 * Extends IStateEditor with a settable PathIndex number.
 */
using Quaneno.QCode.Wpf.ViewModel.StateEditor;
using System;

namespace Quaneno.QCode.Wpf.ViewModel.QFID
{
    interface IGroupModel : IStateEditor
    {
        Int32 PathIndex { get; set; }
    }
}
