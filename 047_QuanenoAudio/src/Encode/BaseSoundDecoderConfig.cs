using System;

namespace Quaneno.Audio.Encode
{
    #region SoundDecoderConfig structure
    /// <summary>
    /// サウンドデコーダ設定構造体
    /// </summary>
    internal struct BaseSoundDecoderConfig
    {
        /// <summary>
        /// バージョン番号
        /// </summary>
        internal int Version;
        /// <summary>
        /// サブバージョン番号
        /// </summary>
        internal int SubVersion;

        /// <summary>
        /// 機能設定
        /// </summary>
        internal int Function;
        /// <summary>
        /// スピーカータイプ
        /// </summary>
        internal int SPKType;
        /// <summary>
        /// 入力サンプリングレート
        /// </summary>
        internal int InSampleRate;
        /// <summary>
        /// 出力サンプリングレート
        /// </summary>
        internal int OutSampleRate;
        /// <summary>
        /// ノイズリダクションイネーブル
        /// </summary>
        internal int NREnable;
        /// <summary>
        /// ノイズリダクションタイプ
        /// </summary>
        internal int NRType;
        /// <summary>
        /// ノイズリダクションの削減量
        /// </summary>
        internal int NRReduction;
        /// <summary>
        /// ノイズサプレッサイネーブル
        /// </summary>
        internal int NSEnable;
        /// <summary>
        /// ノイズサプレッサの調整パラメータ
        /// </summary>
        internal int NSAdjust;
        /// <summary>
        /// オプティマイザイネーブル
        /// </summary>
        internal int OptEnable;
        /// <summary>
        /// オプティマイザの調整パラメータ
        /// </summary>
        internal int OptAdjust;
        /// <summary>
        /// ボリューム調整イネーブル
        /// </summary>
        internal int VolCtlEnable;
        /// <summary>
        /// ノーマライズイネーブル
        /// </summary>
        internal int NormalizeEnable;
        /// <summary>
        /// ノーマライズ時の許容レンジ
        /// </summary>
        internal int NormalizeRange;
        /// <summary>
        /// ボリューム
        /// </summary>
        internal int Volume;
        /// <summary>
        /// コンプレッサモード
        /// </summary>
        internal int CompMode;
        /// <summary>
        /// コンプレッサの圧縮率
        /// </summary>
        internal int Compress;

        /// <summary>
        /// 定位操作の中心位置
        /// </summary>
        internal int CenterFreq;

        /// <summary>
        /// 原音の調整
        /// </summary>
        internal float OrigBass;
        /// <summary>
        /// 仮想低音の調整
        /// </summary>
        internal float QBass;

        /// <summary>
        /// 仮想低音の先頭周波数
        /// </summary>
        internal int StartFreq;
        /// <summary>
        /// 仮想低音の終端周波数
        /// </summary>
        internal int EndFreq;

        /// <summary>
        /// 仮想低音のターゲット音圧レベル
        /// </summary>
        internal float TargetdB;
        /// <summary>
        /// 仮想低音のターゲットレベル
        /// </summary>
        internal float TargetAmplitude;

        /// <summary>
        /// 仮想低音効果イネーブル
        /// </summary>
        internal int QBassEnable;

        /// <summary>
        /// 仮想低音のアルゴリズム
        /// </summary>
        internal int Algorithm;
    }
    #endregion
}
