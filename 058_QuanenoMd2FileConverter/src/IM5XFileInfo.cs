/*
 * Exposes read-only facts about one output M5X file, adding its name, instruction count and three
 * output flags to the usage figures from IMd2FileConvertedInfoProvider.
 */
namespace Quaneno.Md2FileConverter
{
    public interface IM5XFileInfo : IMd2FileConvertedInfoProvider
    {
        /// <summary>M5Xファイル名を取得する</summary>
        string Name { get; }

        /// <summary>出力したM5X命令の命令数を取得する</summary>
        int Length { get; }

        /// <summary>出力時にテンポ情報を含む命令を出力するかどうかを取得する</summary>
        bool EnableTempoMessage { get; }

        /// <summary>出力時にインストゥルメント情報を含む命令を出力するかどうかを取得する</summary>
        bool EnableInstrumentMessage { get; }

        /// <summary>出力時にアタック/ディケイ音量を算出し使用するかどうかを取得する</summary>
        bool EnableAdSmooth { get; }
    }
}
