/*
 * Records converted file names per picture and per CircleSteppingAction, collects sentence result
 * files by index, and holds one header file name.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.QFan.Converter.Services {
    interface IResourceService {
        void SetResult(IPicture picture, String convertedFileName);
        String GetResult(IPicture picture);

        void SetResult(CircleSteppingAction action, String convertedFileName);
        String GetResult(CircleSteppingAction action);

        /// <summary>
        /// Sentence results are added by index but exposed only as a sequence of file names.
        /// </summary>
        void AddSentenceResult(Int32 sentenceIndex, String convertedFileName);
        IEnumerable<String> SentenceResultFiles { get; }

        void SetHeaderFile(String filename);
        String HeaderFile { get; }
    }
}
