/*
 * Records the files produced while converting pictures, sentences and circle stepping patterns,
 * plus one header file, so later steps can look them up. The methods that add results take a
 * shared lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.QFan.Converter.Services.impl
{
    internal class ResourceService : IResourceService
    {
        private Dictionary<IPicture, string> picFiles = new Dictionary<IPicture, string>();
        private Dictionary<int, string> sentenceFiles = new Dictionary<int, string>();
        private string header = string.Empty;
        private List<string> circleSteppingPatterns = new List<string>();
        private Dictionary<CircleSteppingAction, string> circleSteppingFiles = new Dictionary<CircleSteppingAction, string>();
        private object lockObj = new object();

        /// <summary>
        /// Overwrites any earlier result for the same picture.
        /// </summary>
        public void SetResult(IPicture picture, string convertedFileName)
        {
            lock (lockObj)
            {
                picFiles[picture] = convertedFileName;
            }
        }

        /// <summary>
        /// Throws ArgumentException for a picture with no recorded result.
        /// </summary>
        public string GetResult(IPicture picture)
        {
            if (picFiles.ContainsKey(picture))
            {
                return picFiles[picture];
            }
            throw new ArgumentException("picture not converted!");
        }

        public void SetResult(CircleSteppingAction action, string convertedFileName)
        {
            lock (lockObj)
            {
                circleSteppingFiles[action] = convertedFileName;
            }
        }

        public string GetResult(CircleSteppingAction action)
        {
            if (circleSteppingFiles.ContainsKey(action))
            {
                return circleSteppingFiles[action];
            }
            throw new ArgumentException("circle stepping pattern not converted!");
        }

        /// <summary>
        /// Uses Add, so registering the same sentence index twice throws.
        /// </summary>
        public void AddSentenceResult(int sentenceIndex, string convertedFileName)
        {
            lock (lockObj)
            {
                sentenceFiles.Add(sentenceIndex, convertedFileName);
            }
        }

        /// <summary>
        /// Ordered by sentence index, not by the order of adding: indices added as 3, 1, 2 yield
        /// the files for 1, 2, 3. The query runs when enumerated, so it reflects later additions.
        /// </summary>
        public IEnumerable<string> SentenceResultFiles
        {
            get
            {
                return sentenceFiles.OrderBy(kvp => kvp.Key).Select(kvp => kvp.Value);
            }
        }

        public void SetHeaderFile(string filename)
        {
            header = filename;
        }

        public string HeaderFile
        {
            get { return header; }
        }

        public void AddCircleSteppingPatternFile(string file)
        {
            lock (lockObj)
            {
                circleSteppingPatterns.Add(file);
            }
        }

        /// <summary>
        /// Returns the list itself, in insertion order, with duplicates kept.
        /// </summary>
        public IEnumerable<string> CircleSteppingPatternFiles
        {
            get { return circleSteppingPatterns; }
        }
    }
}
