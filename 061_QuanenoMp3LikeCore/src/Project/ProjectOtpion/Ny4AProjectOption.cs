/*
 * Option type for Ny4A that adds nothing beyond the inherited MainVolume.
 */
using System;

namespace Quaneno.Mp3Like.Core.Project.ProjectOtpion
{
    [Serializable]
    public class Ny4AProjectOption : AbstractQcOption
    {
        public Ny4AProjectOption() { }
    }
}
