namespace Quaneno.QCode
{
    internal enum PinInputMode
    {
        /// <summary>
        /// UNKNOWN is the zero value, the state before any input mode is set.
        /// </summary>
        UNKNOWN,

        /// <summary>High-Zゲート</summary>
        FLOATING,

        /// <summary>プルアップ抵抗接続</summary>
        PULLHIGH,

        /// <summary>タッチ専用プルアップ接続</summary>
        PULLHIGH_RC,

        /// <summary>プルダウン接続（NY4正逆論理ビット[2]初期値0と結線による）</summary>
        PULL_LOW,

        /// <summary>マトリクス専用ピン</summary>
        MATRIX,

        /// <summary>入力プルアップ</summary>
        BIDIR_PULLHIGH,

        /// <summary>出力オープンドレイン／High-Z入力</summary>
        BIDIR_OD,

        /// <summary>ワンウイヤーＣ（Ｃネットワーク）［NY9Tのみ］</summary>
        RFC_CX,
    }
}
