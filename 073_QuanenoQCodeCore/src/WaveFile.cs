/*
 * Reads the marks of a wave file lazily and caches them, reading again when the file's last write
 * time changes. MaxMark gives the highest mark number, or 0 when there are none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Audio;
using Quaneno.Audio.Core;
using Quaneno.Audio.Encode;
using Quaneno.Audio.Telrevan;

namespace Quaneno.QCode.Core
{
    public class WaveFile : EncodableFile
    {
        /// <summary>
        /// 不存在則表示未知；
        /// </summary>
        private IList<Mark> _marks;
        /// <summary>
        /// 要先讀檔判斷；
        /// Null = 無資料；
        /// _marks.Count = 0；   一次讀檔直到有Mark。只要有讀取後就會有Mark或Empty；
        /// </summary>
        public IList<Mark> Marks
        {
            get
            {
                // The write time is fetched on every access. When no marks can be taken from the
                // read, the cache stays null, so the next access reads again.
                var lastTime = System.IO.File.GetLastWriteTime(FullPath);
                if (_marks == null || LastWriteTime != lastTime)
                {
                    LastWriteTime = lastTime;
                    var result = AudioManager.Read(FullPath, new AudioReadConfigure((IFileConfig)null, default(CancellationToken)));
                    _marks = (result?.AudioSource as AbstractRawAudioSource)?.Marks;
                }
                return _marks;
            }
        }

        DateTime LastWriteTime { get; set; }

        public int MaxMark
        {
            get
            {
                if (Marks?.Count > 0)
                    return Marks.Max(o => o.Number);
                else
                    return 0;
            }
        }

    }
}
