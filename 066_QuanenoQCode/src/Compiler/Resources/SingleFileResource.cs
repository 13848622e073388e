/*
 * Defines resources that are keyed by a source file path and can tell whether that file changed
 * since they were built. SingleFileResource records the file's last write time at construction and
 * compares it in IsUpToDate. The typed subclasses reuse that check and mix their type name into
 * the hash, so the same path under different kinds hashes apart. MidiResource groups a timbre file
 * with an ordered list of resources and is up to date only while all of them are.
 * SpiFlashProjectResource also asks the SPI encoder whether a rebuild is needed.
 */
using Quaneno.Resources;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace Quaneno.QCode.Compiler.Resources
{
    class SingleFileResource : Quaneno.Resources.Resource
    {
        public string SourceFileName;
        /// <summary>
        /// Baseline that IsUpToDate compares the file's current write time against;
        /// LoadFileLastWriteTime sets it.
        /// </summary>
        DateTime SrcLastWriteTime;
        /// <summary>
        /// コンヴァーターで代用されるリソース。
        /// </summary>
        /// <param name="filename"></param>
        public SingleFileResource(string filename)
        {
            this.SourceFileName = filename;
            // The baseline is taken here, so a resource built before the file is edited reports
            // stale afterwards; an empty name leaves the baseline at its default value.
            this.LoadFileLastWriteTime();
        }

        public override bool Equals(object obj)
        {
            SingleFileResource sfr = obj as SingleFileResource;
            if (sfr == null) { return false; }

            // Equality is an exact, case-sensitive string compare of the path, so "a.vio" and
            // "A.vio", or a relative and an absolute path to the same file, are different
            // resources.
            if (!this.SourceFileName.Equals(sfr.SourceFileName)) { return false; }

            return true;
        }

        public override int GetHashCode()
        {
            return this.SourceFileName.GetHashCode();
        }


        public override bool IsUpToDate(IServiceProvider provider, CancellationToken cancel)
        {
            if (string.IsNullOrEmpty(this.SourceFileName)) { return true;/*無いファイルはいつでも最新というか変わるはずないし*/ }
            var fi = new FileInfo(this.SourceFileName);
            // Any difference counts as stale, including an older time after a file is restored.
            // For a missing file FileInfo yields a fixed default time rather than throwing, so a
            // file missing both at construction and now still compares equal.
            if (fi.LastWriteTime.CompareTo(this.SrcLastWriteTime) != 0) { return false; }
            return true;
        }

        /// <summary>
        /// Calling this again re-baselines the resource, after which IsUpToDate reports true until
        /// the file's next write.
        /// </summary>
        public void LoadFileLastWriteTime()
        {
            if (string.IsNullOrEmpty(this.SourceFileName)) { return; }
            var fi = new FileInfo(this.SourceFileName);
            this.SrcLastWriteTime = fi.LastWriteTime;
        }

        public override string ToString()
        {
            return this.SourceFileName;
        }
    }


    /// <summary>
    /// Timbre must not be null, because Equals, GetHashCode and IsUpToDate all call into it
    /// directly.
    /// </summary>
    class MidiResource : Quaneno.Resources.Resource
    {
        public readonly SingleFileResource Timbre;
        public readonly List<Quaneno.Resources.Resource> Midis = new List<Quaneno.Resources.Resource>();

        public MidiResource(SingleFileResource timbre, IEnumerable<Quaneno.Resources.Resource> midis)
        {
            this.Timbre = timbre;
            this.Midis.AddRange(midis);
        }

        public override bool Equals(object obj)
        {
            MidiResource mr = obj as MidiResource;
            if (mr == null) { return false; }

            if (!this.Timbre.Equals(mr.Timbre)) { return false; }

            // Midis are compared position by position, so the same files in a different order make
            // unequal resources.
            if (this.Midis.Count != mr.Midis.Count) { return false; }
            for (int i = 0; i < this.Midis.Count; i++)
            {
                if (!this.Midis[i].Equals(mr.Midis[i])) { return false; }
            }

            return true;

        }

        public override int GetHashCode()
        {
            // Combines a type-name hash, the timbre hash and the helper's hash over Midis by XOR;
            // this stays consistent with Equals because equal resources share all three parts.
            return "MidiResource".GetHashCode()
                ^ Timbre.GetHashCode()
                ^ HashCodeHelper.GetHashCodeForEnumerable(this.Midis);
        }

        public override bool IsUpToDate(IServiceProvider provider, CancellationToken cancel)
        {
            // Stops at the first stale member, so later members are not checked.
            if (!this.Timbre.IsUpToDate(provider, cancel)) { return false; }
            foreach (var e in this.Midis)
            {
                if (!e.IsUpToDate(provider, cancel)) { return false; }
            }

            return true;
        }
    }

    class SingleTelrevanResource : SingleFileResource
    {
        public SingleTelrevanResource(string filename) : base(filename) { }

        public override bool Equals(object obj)
        {
            // The type check keeps a plain SingleFileResource, or another subclass with the same
            // path, from comparing equal to this one.
            if (!(obj is SingleTelrevanResource)) { return false; }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), "SingleTelrevanResource".GetHashCode());
        }
    }

    class SingleNywResource : SingleFileResource
    {
        public SingleNywResource(string filename) : base(filename) { }
        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), "SingleNywResource".GetHashCode());
        }
    }

    class SingleVioResource : SingleFileResource
    {
        public SingleVioResource(string filename) : base(filename) { }

        public override bool Equals(object obj)
        {
            if (!(obj is SingleVioResource)) { return false; }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), "SingleVioResource".GetHashCode());
        }
    }

    class SingleWskResource : SingleFileResource
    {
        public SingleWskResource(string filename) : base(filename) { }

        public override bool Equals(object obj)
        {
            if (!(obj is SingleWskResource)) { return false; }
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), "SingleWskResource".GetHashCode());
        }
    }


    [DebuggerDisplay("SpiFlashProjectResource {SourceFileName}")]
    class SpiFlashProjectResource : SingleFileResource
    {
        /// <summary>
        /// Stored only; neither Equals nor GetHashCode looks at it, so two resources with the same
        /// project file but different origins are equal.
        /// </summary>
        public readonly string OrigUserProject;
        public SpiFlashProjectResource(string filename, string orig_user_project_path)
            : base(filename)
        {
            this.OrigUserProject = orig_user_project_path;
        }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj)) { return false; }
            return obj is SpiFlashProjectResource;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), "SpiFlashProjectResource".GetHashCode());
        }

        public override bool IsUpToDate(IServiceProvider provider, CancellationToken cancel)
        {
            // Beyond the timestamp check, staleness depends on the encoder: a missing ISpiEncoder
            // service or a NeedReBuild answer of true both report not up to date.
            if (!base.IsUpToDate(provider, cancel)) { return false; }

            var sfe = provider.GetService<Service.ISpiEncoder>();
            return (sfe != null) && (!sfe.NeedReBuild(this.SourceFileName, cancel));
        }
    }

    [DebuggerDisplay("SpiFlashUserProjectResource {SourceFileName}")]
    class SpiFlashUserProjectResource : SingleFileResource
    {
        public SpiFlashUserProjectResource(string filename) : base(filename) { }

        public override bool Equals(object obj)
        {
            if (!base.Equals(obj)) { return false; }
            return obj is SpiFlashUserProjectResource;
        }
        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), "SpiFlashUserProjectResource".GetHashCode());
        }
    }
}
