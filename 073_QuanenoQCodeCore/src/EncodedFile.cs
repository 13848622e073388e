/*
 * Gives an encoded audio project file its list of mark indices, read from the file through the
 * audio reader and cached until the file's last-write time changes. MaxMark reduces that list to
 * its largest entry, or 0 when there is none.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Quaneno.Audio.Core;
using Quaneno.Util;

namespace Quaneno.QCode.Core
{
    public class EncodedFile : QCodeFileBase
    {
        private IList<int> _marks;

        public IList<int> Marks
        {
            get
            {
                // Each access asks the file system for the write time, so a rewrite on disk is
                // picked up on the next read without any explicit refresh.
                var v = File.GetLastWriteTime(FullPath);

                // A null result from GetMarks leaves _marks null, so an unrecognised file is read
                // again on every access even when its time is unchanged.
                if (_marks == null || LastWriteTime != v)
                {
                    LastWriteTime = v;
                    _marks = GetMarks();
                }

                return _marks;
            }
        }

        private IList<int> GetMarks()
        {
            var source = Audio.AudioManager.Read(FullPath, new AudioReadConfigure(null, default( CancellationToken)));

            if (source != null)
            {
                // The five container types are tried in turn. The first that matches supplies its
                // MarkIndex, and any other source yields null.
                var vnx = source.AudioSource as VnxFile;
                if (vnx != null)
                    return vnx.FileInfo.MarkIndex;

                var v4x = source.AudioSource as V4xFile;
                if (v4x != null)
                    return v4x.FileInfo.MarkIndex;

                var v5x = source.AudioSource as V5xFile;
                if (v5x != null)
                    return v5x.FileInfo.MarkIndex;
                
                var v6x = source.AudioSource as V6xFile;
                if (v6x != null)
                    return v6x.FileInfo.MarkIndex;

                var v5px = source.AudioSource as V5pxFile;
                if (v5px != null)
                    return v5px.FileInfo.MarkIndex;
            }

            return null;
        }

        private DateTime LastWriteTime { get; set; }

        public int MaxMark
        {
            get
            {
                // Null Marks makes the comparison false, giving 0. Marks {3, 7, 5} give 7.
                return Marks?.Count > 0 ? Marks.Max() : 0 ;
            }
        }
    }
}
