using System;
using Quaneno.Core;

namespace Quaneno.QFan.Converter.RomSize {
    interface IRomsize {
        /// <summary>
        /// Every size method uses this value, so set it before asking for any size.
        /// </summary>
        int Resolution { get; set; }
        /// <summary>Get the size of main function with given resolution</summary>
        int GetMainFunctionSize();
        /// <summary>Get the size of mode collection with given resolution</summary>
        int GetModeSize(ActionModeCollection Collection);
        /// <summary>Get the size of an action collection with given resolution</summary>
        int GetActionSize(ActionCollection Collection);
        /// <summary>Get the size of the picture data</summary>
        /// <param name="PictureCount">picture count in a collection</param>
        int GetPictureSize(int PictureCount);
    }
}
