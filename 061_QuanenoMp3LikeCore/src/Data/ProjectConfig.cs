/*
 * Serializable project state: account type, OTP id, tool settings, a chip-specific option object
 * and the audio file list. The audio list starts empty instead of null, so callers can add to it
 * at once.
 */
using System;
using System.Collections.Generic;
using Quaneno.Mp3Like.Core.Enums;
using Quaneno.Mp3Like.Core.Project.ProjectOtpion;

namespace Quaneno.Mp3Like.Core.Data
{
    [Serializable]
    public class ProjectConfig
    {
        public AccountTypes Account { get; set; }
        public NyOtpId OtpId { get; set; }
        public ToolConfigFile ToolConfig { get; set; }
        public IProjectOption Option { get; set; }
        public List<AudioFile> AudioFiles { get; set; } = new List<AudioFile>();
    }
}
