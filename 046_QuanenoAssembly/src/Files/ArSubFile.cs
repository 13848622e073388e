/*
 * Holds one ar archive member and converts times to the integer timestamp its header needs. The
 * name-and-data constructor stamps the current time; the path constructor uses the file's creation
 * time and reads the whole file into Data. The internal constructor leaves Data null and Size 0.
 */
using System;
using System.IO;

namespace Quaneno.Assembly.Files
{
    public class ArSubFile
    {
        internal ArSubFile()
        {
            this.TimeStamp = DateTimeUtil.ToTimeStamp(DateTime.Now);
            this.FileName = "";
        }

        public ArSubFile(string name, byte[] data)
        {
            this.TimeStamp = DateTimeUtil.ToTimeStamp(DateTime.Now);
            // Only the file-name part of name is kept, so directories never reach the header.
            this.FileName = Path.GetFileName(name);
            this.Data = data;
            this.Size = this.Data.Length;
        }

        public ArSubFile(string path)
        {
            var fileInfo = new FileInfo(path);
            this.TimeStamp = DateTimeUtil.ToTimeStamp(fileInfo.CreationTime);
            this.FileName = Path.GetFileName(path);
            byte[] wk;
            using (var fs = new FileStream(path, FileMode.Open))
            {
                wk = new byte[fs.Length];
                fs.Read(wk, 0, wk.Length);
                this.Size = wk.Length;
                this.Data = wk;
            }
        }


        public int TimeStamp { get; set; }
        public string FileName { get; set; }
        public int Size { get; set; }
        public byte[] Data { get; set; }

        public int OwnerId { get; set; }
        public int GroupId { get; set; }
        public int AccessRule { get; set; }
    }

    static class DateTimeUtil
    {
        public static int ToTimeStamp(this DateTime time)
        {
            // Whole seconds since 1970-01-01, with no time-zone conversion of the given DateTime.
            return (int)time.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
        }
    }
}
