/*
 * Extends RIFF serialization with a member returning a chunk id.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    // 20160602
    // 不可隨意更改 會影響元件相容
    public interface IExternalRiffSerializable : IRiffFormatSerializable
    {
        string GetChunkId();
    }
}
