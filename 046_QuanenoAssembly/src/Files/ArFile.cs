/*
 * Holds an ar archive in memory: a timestamp taken from the current time at construction, and an
 * ordered list of member files that ArFileReader fills while checking the header against Magic.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Assembly.Files
{
    public class ArFile
    {
        internal const String Magic = "!<arch>\n";

        public ArFile()
        {
            SubFiles = new List<ArSubFile>();
            TimeStamp = DateTimeUtil.ToTimeStamp(DateTime.Now);
        }

        public int TimeStamp
        {
            get;
            set;
        }

        public List<ArSubFile> SubFiles
        {
            get;
            private set;
        }

        public void Add(ArSubFile subFile)
        {
            SubFiles.Add(subFile);
        }
    }
}
