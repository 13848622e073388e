/*
 * Gives the wavemark transform fixed register names and a P_Pre_ handler prefix. It also records
 * which paths use wavemarks so the transform can ask about them by name.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Quaneno.Core;
using Quaneno.Action;
using Quaneno.QCode;
using Quaneno.QCode.Compiler.NY45;
using Quaneno.QCode.Compiler.NY45.QcConverter;
using Quaneno.QCode.Compiler.NY45.Services;
using Quaneno.QCode.Compiler.NY45.QcConverter.Services;
using Quaneno.QCode.Syntax.Transform;

namespace Quaneno.QCode.Compiler.NY45.QcConverter
{
    class WavemarkSetting:IWavemarkSetting
    {
        string IWavemarkSetting.ActionMarkCountName
        {
            get { return "R_ActionMarkCount"; }
        }

        string IWavemarkSetting.CurrentActionMarkName
        {
            get { return "R_CurrentActionMarkNumber"; }
        }

        string IWavemarkSetting.GetHandlerName(string pathName)
        {
            // For example, the path Main gets the handler name P_Pre_Main.
            return $"P_Pre_{pathName}";
        }

        bool IWavemarkSetting.IsPathUsed(string pathName)
        {
            // Names are lowercased in both AddPath and IsPathUsed, so lookups ignore case. The set
            // also drops duplicate paths.
            pathName = pathName.ToLower();
            return usedPaths.Contains(pathName);
        }

        public void AddPath(string pathName)
        {
            pathName = pathName.ToLower();
            usedPaths.Add(pathName);
        }

        /// <summary>
        /// Enabled is only stored here; nothing in this class reads it.
        /// </summary>
        public bool Enabled { get; set; }
        SortedSet<string> usedPaths = new SortedSet<string>();
    }
}
