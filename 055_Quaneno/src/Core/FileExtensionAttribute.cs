using System;

namespace Quaneno.Core
{
    /// <summary>
    /// Gives a file type its four-character type id (the first argument, padded with spaces) and
    /// its file extension without the dot (the second argument).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public sealed class FileExtensionAttribute : Attribute
    {
        public FileExtensionAttribute(string typeId, string extension)
        {
            TypeId4 = typeId;
            Extension = extension;
        }

        /// <summary>
        /// The four-character type id, e.g. "wav " or "lib ".
        /// </summary>
        public string TypeId4 { get; }

        /// <summary>
        /// The file extension without the dot, e.g. "wav" or "a".
        /// </summary>
        public string Extension { get; }
    }
}
