using System.Collections.Generic;
using Quaneno.Audio.WSK.Core;

namespace Quaneno.Audio.WSK.Collection
{
    /// <summary>
    /// 分切片段的定義
    /// </summary>
    public class SegmentCollection : List<Segment>
    {

    }
}
