/*
 * Reads action files by path and reports channel data: uppercase labels without duplicates, one
 * file's raw labels, or the highest mark number. Every method builds a VioFile from a path and
 * walks its Channels. The IQCodeFile overload of the maximum only collects FullPath values for the
 * string overload. A missing file stops the label scan, is skipped by the maximum and makes
 * GetMarks return false.
 */
using Quaneno.Action;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Core.Data
{
    public class ActionFile
    {
        public String Label { get; set; }
        public VioFile VioFile { get; set; }

        /// <summary>
        /// Example: channels "a", "A", "b" give ["A", "B"]. Labels are uppercased with the current
        /// culture's ToUpper before the Contains check, so the duplicate test ignores case.
        /// </summary>
        public static IList<String> GetActionFileLabels(IList<IQCodeFile> files)
        {
            IList<String> labels = new List<string>();
            foreach(IQCodeFile file in files)
            {
                // Returns the labels gathered so far, so files after a missing one are never read
                // even if they exist.
                if (!System.IO.File.Exists(file.FullPath)) return labels;
                VioFile actionfile = new VioFile(file.FullPath);
                foreach (Quaneno.Action.Core.IChannel channel in actionfile.Channels)
                {
                    if (!labels.Contains(channel.Label.ToUpper()))
                    {
                        labels.Add(channel.Label.ToUpper());
                    }
                }
            }
            return labels;
        }

		public static int GetActionFileMaxMark(IList<IQCodeFile> files)
		{
			var refpath = new List<string>();
			foreach (IQCodeFile file in files)
			{
				refpath.Add(file.FullPath);
			}

			// A List<string> binds to the IEnumerable<String> overload below.
			return GetActionFileMaxMark(refpath);
		}

        /// <summary>
        /// Labels are kept as stored, with no uppercasing or duplicate removal. On a missing file
        /// the out list is empty and the result is false.
        /// </summary>
        public static bool GetMarks(string path, out List<string> signals)
        {
            signals = new List<string>();
            if (!System.IO.File.Exists(path)) return false;            
            VioFile actionfile = new VioFile(path);
            foreach (Quaneno.Action.Core.IChannel channel in actionfile.Channels)
            {
                signals.Add(channel.Label);
            }

            return true;
        }

        public static int GetActionFileMaxMark(IEnumerable<String> files)
        {
            // Starting at zero means that no files, no marks or only negative numbers all yield 0.
            // For example, marks 3, 7 and 5 yield 7.
            int max = 0;
            foreach (String file in files)
            {
                if (!System.IO.File.Exists(file)) continue;
                VioFile actionfile = new VioFile(file);
                foreach (Quaneno.Action.Core.IChannel channel in actionfile.Channels)
                {
                    foreach(Quaneno.Action.Core.IMark mark in channel.Marks)
                    {
                        if (max < mark.Number) max = mark.Number;
                    }
                }
            }
            return max;
        }

    }
}
