using System;
using System.Collections.Generic;

namespace Quaneno.Audio.WSK.Collection
{
    /// <summary>
    /// WAV資料
    /// </summary>
    public class SampleCollection : List<Int32>
    {

    }
}
