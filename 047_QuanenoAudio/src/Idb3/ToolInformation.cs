using System;

namespace Quaneno.Audio.Idb3
{
    /// <summary>
    /// Name and version of the tool that wrote the IDB3 index.
    /// </summary>
    public class ToolInformation
    {
        public string Name { get; set; } = string.Empty;

        public Version Version { get; set; } = new Version(0, 0, 0, 0);
    }
}
