/*
 * Outcome of a project export: a flag and the resource paths, in a list that starts empty.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Mp3Like.Core.Project
{
    [Serializable]
    public class ExportProjectResult
    {
        public List<string> ResourcePath { get; set; } = new List<string>();
        public bool IsExport { get; set; }
    }
}
