using System;
using System.Collections.Generic;
using System.IO;
using Quaneno.Assembly.ResourceConverter.Files;

namespace Quaneno.Assembly.ResourceConverter.Factorys
{
    /// <summary>
    /// Loads each file once: every pass of the assembler includes the same files again, so later
    /// loads of a path get the voice file read the first time.
    /// </summary>
    internal class CachedFileFactory : IFileFactory
    {
        private readonly IFileFactory _target;
        private readonly Dictionary<string, IVoiceFile> _cache = new Dictionary<string, IVoiceFile>(StringComparer.OrdinalIgnoreCase);

        public CachedFileFactory(IFileFactory target)
        {
            _target = target;
        }

        public IVoiceFile LoadVoiceFile(string filename)
        {
            var key = Path.GetFullPath(filename);
            if (!_cache.TryGetValue(key, out var file))
            {
                // A file that fails to load is not cached, so the error comes again on each load.
                file = _target.LoadVoiceFile(filename);
                _cache[key] = file;
            }
            return file;
        }
    }
}
