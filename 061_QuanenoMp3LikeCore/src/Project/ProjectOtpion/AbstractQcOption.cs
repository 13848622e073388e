/*
 * Base option type for chip projects; MainVolume is virtual, so subclasses may override it.
 */
using System;

namespace Quaneno.Mp3Like.Core.Project.ProjectOtpion
{
    [Serializable]
    public abstract class AbstractQcOption : IProjectOption
    {
        protected AbstractQcOption() { }
        public virtual int MainVolume { get; set; }
    }

}
