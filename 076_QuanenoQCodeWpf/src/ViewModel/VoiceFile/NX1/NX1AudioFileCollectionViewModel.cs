using System.Collections.Generic;
using Quaneno.QCode.Core;

namespace Quaneno.QCode.Wpf.ViewModel.VoiceFile.NX1
{
    /// <summary>
    /// The rows of the NX1 voice file dialog (NX1QCodeFileWindow). Each row's options follow the
    /// NX1 encoding rules and are copied to the other selected rows (see NX1AudioFileViewModel).
    /// </summary>
    internal class NX1AudioFileCollectionViewModel : AudioFileCollectionViewModel<NX1AudioFileViewModel>
    {
        /// <summary>
        /// The files the NX1 chips take: wave and NYW files to encode, VNX files already encoded.
        /// </summary>
        public static readonly FileType[] FileTypes = { FileType.Wave, FileType.NYW, FileType.VNX };

        public NX1AudioFileCollectionViewModel(string initialDirectory, IEnumerable<IQCodeFile> files)
            : base(FileTypes, initialDirectory)
        {
            this.Load(files);
        }

        protected override NX1AudioFileViewModel CreateItem(IQCodeFile file) => new NX1AudioFileViewModel(file, this);
    }
}
