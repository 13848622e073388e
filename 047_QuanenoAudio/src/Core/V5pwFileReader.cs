namespace Quaneno.Audio.Core
{
    /// <summary>
    /// v5pwファイルリーダ
    /// </summary>
    internal class V5pwFileReader
        : V5pxFileReader
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filePath">ファイルパス</param>
        internal V5pwFileReader(string filePath) : base(filePath) { }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="stream">ストリーム</param>
        /// <param name="releaseStream">ストリーム開放遅延させるための変数。</param>
        internal V5pwFileReader(System.IO.Stream stream, bool releaseStream = true) : base(stream, releaseStream) { }

        /// <summary>
        /// 波形データファイル
        /// </summary>
        internal override IEncodedSource EncodedSource { get { return new V5pwFile(this); } }
    }
}
