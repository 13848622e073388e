namespace Quaneno.QCode.Compiler.NY9T.Model
{
    /// <summary>
    /// CONFIG フィールドのID
    /// </summary>
    internal enum ConfigId
    {
        /// <summary>
        /// FG　音声再生
        /// </summary>
        FG_PLAYV,
        /// <summary>
        /// BG1　音声再生
        /// </summary>
        BG1_PLAYV,
        /// <summary>
        /// BG2　音声再生
        /// </summary>
        BG2_PLAYV,
        /// <summary>
        /// FG　音声再生（終了）
        /// </summary>
        FG_PLAYVS,
        /// <summary>
        /// BG1　音声再生（終了）
        /// </summary>
        BG1_PLAYVS,
        /// <summary>
        /// BG2　音声再生（終了）
        /// </summary>
        BG2_PLAYVS,
        /// <summary>
        /// FG　音声再生（誘因）
        /// </summary>
        FG_PLAYV_R1,
        /// <summary>
        /// FG　音声再生（誘因）
        /// </summary>
        FG_PLAYV_R2,
        /// <summary>
        /// FG　音声再生（誘因）
        /// </summary>
        FG_PLAYV_R3,
        /// <summary>
        /// FG　音声再生（誘因+終了）
        /// </summary>
        FG_PLAYVS_R1,
        /// <summary>
        /// FG　音声再生（誘因+終了）
        /// </summary>
        FG_PLAYVS_R2,
        /// <summary>
        /// FG　音声再生（誘因+終了）
        /// </summary>
        FG_PLAYVS_R3,
        /// <summary>
        /// BG1　音声再生（誘因）
        /// </summary>
        BG1_PLAYV_R1,
        /// <summary>
        /// BG1　音声再生（誘因）
        /// </summary>
        BG1_PLAYV_R2,
        /// <summary>
        /// BG1　音声再生（誘因）
        /// </summary>
        BG1_PLAYV_R3,
        /// <summary>
        /// BG1　音声再生（誘因+終了）
        /// </summary>
        BG1_PLAYVS_R1,
        /// <summary>
        /// BG1　音声再生（誘因+終了）
        /// </summary>
        BG1_PLAYVS_R2,
        /// <summary>
        /// BG1　音声再生（誘因+終了）
        /// </summary>
        BG1_PLAYVS_R3,
        /// <summary>
        /// BG2　音声再生（誘因）
        /// </summary>
        BG2_PLAYV_R1,
        /// <summary>
        /// BG2　音声再生（誘因）
        /// </summary>
        BG2_PLAYV_R2,
        /// <summary>
        /// BG2　音声再生（誘因）
        /// </summary>
        BG2_PLAYV_R3,
        /// <summary>
        /// BG2　音声再生（誘因+終了）
        /// </summary>
        BG2_PLAYVS_R1,
        /// <summary>
        /// BG2　音声再生（誘因+終了）
        /// </summary>
        BG2_PLAYVS_R2,
        /// <summary>
        /// BG2　音声再生（誘因+終了）
        /// </summary>
        BG2_PLAYVS_R3,
        /// <summary>
        /// 音声再生中であれば停止する
        /// </summary>
        STOPV,
        /// <summary>
        /// チャンネル0の音声再生中であれば停止する
        /// </summary>
        STOPV_CH0,
        /// <summary>
        /// チャンネル1の音声再生中であれば停止する
        /// </summary>
        STOPV_CH1,
        /// <summary>
        /// チャンネル2の音声再生中であれば停止する
        /// </summary>
        STOPV_CH2,
        /// <summary>
        /// チャンネル3の音声再生中であれば停止する
        /// </summary>
        STOPV_CH3,
        /// <summary>
        /// チャンネル4の音声再生中であれば停止する
        /// </summary>
        STOPV_CH4,
        /// <summary>
        /// チャンネル5の音声再生中であれば停止する
        /// </summary>
        STOPV_CH5,
        /// <summary>
        /// チャンネル6の音声再生中であれば停止する
        /// </summary>
        STOPV_CH6,
        /// <summary>
        /// チャンネル7の音声再生中であれば停止する
        /// </summary>
        STOPV_CH7,
        /// <summary>
        /// Pause and resume groups use channels CH0 to CH7, matching STOPV.
        /// </summary>
        PAUSEV,
        PAUSEV_CH0,
        PAUSEV_CH1,
        PAUSEV_CH2,
        PAUSEV_CH3,
        PAUSEV_CH4,
        PAUSEV_CH5,
        PAUSEV_CH6,
        PAUSEV_CH7,
        RESUMEV,
        RESUMEV_CH0,
        RESUMEV_CH1,
        RESUMEV_CH2,
        RESUMEV_CH3,
        RESUMEV_CH4,
        RESUMEV_CH5,
        RESUMEV_CH6,
        RESUMEV_CH7,
        /// <summary>
        /// FGの音声再生待ち
        /// </summary>
        FG_WAITV_N,
        /// <summary>
        /// BG1の音声再生待ち
        /// </summary>
        BG1_WAITV_N,
        /// <summary>
        /// BG2の音声再生待ち
        /// </summary>
        BG2_WAITV_N,
        /// <summary>
        /// FG/BG1/BG2の音声再生すべて待ち
        /// </summary>
        ALL_WAITV_N,
        /// <summary>
        /// チャンネル0の再生中の波形バッファ
        /// </summary>
        VOICE_CH0,
        /// <summary>
        /// チャンネル1の再生中の波形バッファ
        /// </summary>
        VOICE_CH1,
        /// <summary>
        /// チャンネル2の再生中の波形バッファ
        /// </summary>
        VOICE_CH2,
        /// <summary>
        /// チャンネル3の再生中の波形バッファ
        /// </summary>
        VOICE_CH3,
        /// <summary>
        /// チャンネル4の再生中の波形バッファ
        /// </summary>
        VOICE_CH4,
        /// <summary>
        /// チャンネル5の再生中の波形バッファ
        /// </summary>
        VOICE_CH5,
        /// <summary>
        /// チャンネル6の再生中の波形バッファ
        /// </summary>
        VOICE_CH6,
        /// <summary>
        /// チャンネル7の再生中の波形バッファ
        /// </summary>
        VOICE_CH7,
        /// <summary>
        /// 1kHz用タイマー割り込みが有効か否かのフラグ
        /// </summary>
        USE_1KHZ,
        /// <summary>
        /// FG アクション再生
        /// </summary>
        FG_PLAYA,
        /// <summary>
        /// BG1　アクション再生
        /// </summary>
        BG1_PLAYA,
        /// <summary>
        /// BG2　アクション再生
        /// </summary>
        BG2_PLAYA,
        /// <summary>
        /// FG　アクション再生（停止可）
        /// </summary>
        FG_PLAYAS,
        /// <summary>
        /// BG1　アクション再生（停止可）
        /// </summary>
        BG1_PLAYAS,
        /// <summary>
        /// BG2　アクション再生（停止可）
        /// </summary>
        BG2_PLAYAS,
        /// <summary>
        /// FG アクション再生(直接指定)
        /// </summary>
        FG_PLAYA_VIO,
        /// <summary>
        /// BG1　アクション再生(直接指定)
        /// </summary>
        BG1_PLAYA_VIO,
        /// <summary>
        /// BG2　アクション再生(直接指定)
        /// </summary>
        BG2_PLAYA_VIO,
        /// <summary>
        /// FG　アクション再生（停止可）(直接指定)
        /// </summary>
        FG_PLAYAS_VIO,
        /// <summary>
        /// BG1　アクション再生（停止可）(直接指定)
        /// </summary>
        BG1_PLAYAS_VIO,
        /// <summary>
        /// BG2　アクション再生（停止可）(直接指定)
        /// </summary>
        BG2_PLAYAS_VIO,
        /// <summary>
        /// アクションをチャンネルに関連付ける 
        /// </summary>
        ACTION_CH1,
        /// <summary>
        /// Action groups number their channels CH1 to CH8, while voice, stop, pause and note groups
        /// use CH0 to CH7. Keep to this when mapping a channel index.
        /// </summary>
        ACTION_CH2,
        ACTION_CH3,
        ACTION_CH4,
        ACTION_CH5,
        ACTION_CH6,
        ACTION_CH7,
        ACTION_CH8,
        /// <summary>
        /// 再生中のチャンネル1のアクションのタイプを指定
        /// </summary>
        ACTION_TYPE_VIO_CH1,
        ACTION_TYPE_VIO_CH2,
        ACTION_TYPE_VIO_CH3,
        ACTION_TYPE_VIO_CH4,
        ACTION_TYPE_VIO_CH5,
        ACTION_TYPE_VIO_CH6,
        ACTION_TYPE_VIO_CH7,
        ACTION_TYPE_VIO_CH8,
        /// <summary>
        /// 停止中のチャンネル1のアクションのタイプを指定
        /// </summary>
        ACTION_TYPE_VDX_CH1,
        ACTION_TYPE_VDX_CH2,
        ACTION_TYPE_VDX_CH3,
        ACTION_TYPE_VDX_CH4,
        ACTION_TYPE_VDX_CH5,
        ACTION_TYPE_VDX_CH6,
        ACTION_TYPE_VDX_CH7,
        ACTION_TYPE_VDX_CH8,
        /// <summary>
        /// アクション途中のマークコードで任意のマークを指定する
        /// なんらかのマークがセットされていれば、差分データを構成する
        /// セットされていない場合は既存のデータを書き換えて反映させる
        /// （データ容量効率とRAMの節約のため）
        /// </summary>
        ACTION_MARK,
        /// <summary>
        /// ACTION_MARK covers any mark, and the per-channel members use CH1 to CH8.
        /// </summary>
        ACTION_MARK_CH1,
        ACTION_MARK_CH2,
        ACTION_MARK_CH3,
        ACTION_MARK_CH4,
        ACTION_MARK_CH5,
        ACTION_MARK_CH6,
        ACTION_MARK_CH7,
        ACTION_MARK_CH8,
        /// <summary>
        /// アクションのVIX拡張モードの指定
        /// ONの場合最大サイズが2Mbyte(32MBit)になる
        /// </summary>
        ACTION_VIX_EXTENSION_CH1,
        ACTION_VIX_EXTENSION_CH2,
        ACTION_VIX_EXTENSION_CH3,
        ACTION_VIX_EXTENSION_CH4,
        ACTION_VIX_EXTENSION_CH5,
        ACTION_VIX_EXTENSION_CH6,
        ACTION_VIX_EXTENSION_CH7,
        ACTION_VIX_EXTENSION_CH8,
        /// <summary>
        /// アクションのVDX拡張モードの指定
        /// ONの場合最大サイズが2Mbyte(32MBit)になる
        /// </summary>
        ACTION_VDX_EXTENSION_CH1,
        ACTION_VDX_EXTENSION_CH2,
        ACTION_VDX_EXTENSION_CH3,
        ACTION_VDX_EXTENSION_CH4,
        ACTION_VDX_EXTENSION_CH5,
        ACTION_VDX_EXTENSION_CH6,
        ACTION_VDX_EXTENSION_CH7,
        ACTION_VDX_EXTENSION_CH8,
        /// <summary>
        /// FGのアクション再生待ち
        /// </summary>
        FG_WAITA_N,
        /// <summary>
        /// BG1のアクション再生待ち
        /// </summary>
        BG1_WAITA_N,
        /// <summary>
        /// BG2のアクション再生待ち
        /// </summary>
        BG2_WAITA_N,
        /// <summary>
        /// FG/BG1/BG2のアクション再生すべて待ち
        /// </summary>
        ALL_WAITA_N,
        /// <summary>
        /// アクション再生を停止する
        /// </summary>
        STOPA,
        /// <summary>
        /// 停止したアクション再生を再開する
        /// </summary>
        RESUMEA,
        /// <summary>
        /// アクション再生を停止する(pauseaのvioを省略して実行)
        /// </summary>
        PAUSEA,
        /// <summary>
        /// アクションを止めてチャンネル全体を１つのアクションとして使用する
        /// </summary>
        HOLDA,
        /// <summary>
        /// FG 楽曲再生
        /// </summary>
        FG_PLAYT,
        /// <summary>
        /// FG 楽曲再生（停止）
        /// </summary>
        FG_PLAYTS,
        /// <summary>
        /// BG1メロディー再生
        /// </summary>
        BG1_PLAYT,
        /// <summary>
        /// BG1メロディー再生（停止）
        /// </summary>
        BG1_PLAYTS,
        /// <summary>
        /// BG2メロディー再生
        /// </summary>
        BG2_PLAYT,
        /// <summary>
        /// BG2メロディー再生（停止）
        /// </summary>
        BG2_PLAYTS,
        /// <summary>
        /// FG 楽曲再生
        /// </summary>
        FG_PLAYT_R,
        /// <summary>
        /// BG1メロディー再生
        /// </summary>
        BG1_PLAYT_R,
        /// <summary>
        /// BG2メロディー再生
        /// </summary>
        BG2_PLAYT_R,
        /// <summary>
        /// FG 楽曲再生（停止）
        /// </summary>
        FG_PLAYTS_R,
        /// <summary>
        /// BG1メロディー再生（停止）
        /// </summary>
        BG1_PLAYTS_R,
        /// <summary>
        /// BG2メロディー再生（停止）
        /// </summary>
        BG2_PLAYTS_R,
        /// <summary>
        /// FG音の再生
        /// </summary>
        FG_TONE,
        /// <summary>
        /// FG音の再生（停止）
        /// </summary>
        FG_TONES,
        /// <summary>
        /// BG1音の再生
        /// </summary>
        BG1_TONE,
        /// <summary>
        /// BG1音の再生（停止）
        /// </summary>
        BG1_TONES,
        /// <summary>
        /// BG2音の再生
        /// </summary>
        BG2_TONE,
        /// <summary>
        /// BG2音の再生（停止）
        /// </summary>
        BG2_TONES,
        /// <summary>
        /// チャンネル0の音を再生する
        /// </summary>
        TONE_CH0,
        /// <summary>
        /// チャンネル1の音を再生する
        /// </summary>
        TONE_CH1,
        /// <summary>
        /// 楽曲再生を中断する
        /// </summary>
        PAUSET,
        /// <summary>
        /// 楽曲再生を停止する
        /// </summary>
        STOPT,
        /// <summary>
        /// 楽曲再生が中断されていれば再開する
        /// </summary>
        RESUMET,
        /// <summary>
        /// FG楽曲再生待ち
        /// </summary>
        FG_WAITT_N,
        /// <summary>
        /// BG1楽曲再生待ち
        /// </summary>
        BG1_WAITT_N,
        /// <summary>
        /// BG2楽曲再生待ち
        /// </summary>
        BG2_WAITT_N,
        /// <summary>
        /// FG MIDI 再生
        /// </summary>
        FG_PLAYM,
        /// <summary>
        /// FG MIDI 再生（停止可）
        /// </summary>
        FG_PLAYMS,
        /// <summary>
        /// BG1 MIDI 再生
        /// </summary>
        BG1_PLAYM,
        /// <summary>
        /// BG1 MIDI再生（停止可）
        /// </summary>
        BG1_PLAYMS,
        /// <summary>
        /// BG2 MIDI 再生
        /// </summary>
        BG2_PLAYM,
        /// <summary>
        /// BG2 MIDI再生（停止可）
        /// </summary>
        BG2_PLAYMS,
        /// <summary>
        /// MIDI 再生中断
        /// </summary>
        PAUSEM,
        /// <summary>
        /// MIDI 再生解除
        /// </summary>
        STOPM,
        /// <summary>
        /// MIDI 再生再開
        /// </summary>
        RESUMEM,
        /// <summary>
        /// FG MIDI 再生
        /// </summary>
        FG_PLAYM_R,
        /// <summary>
        /// BG1 MIDI 再生
        /// </summary>
        BG1_PLAYM_R,
        /// <summary>
        /// BG2 MIDI 再生
        /// </summary>
        BG2_PLAYM_R,
        /// <summary>
        /// FG MIDI 再生（停止可）
        /// </summary>
        FG_PLAYMS_R,
        /// <summary>
        /// BG1 MIDI再生（停止可）
        /// </summary>
        BG1_PLAYMS_R,
        /// <summary>
        /// BG2 MIDI再生（停止可）
        /// </summary>
        BG2_PLAYMS_R,
        /// <summary>
        /// FGシングルノート再生
        /// </summary>
        FG_SINGLE_NOTE,
        /// <summary>
        /// BG1シングルノート再生
        /// </summary>
        BG1_SINGLE_NOTE,
        /// <summary>
        /// BG2シングルノート再生
        /// </summary>
        BG2_SINGLE_NOTE,
        /// <summary>
        /// CHのVOLを書き換えずにONにする（noteon)
        /// ドラム、ライナー用
        /// </summary>
        NOTEON_CH0,
        /// <summary>
        /// Note-on members use CH0 to CH7.
        /// </summary>
        NOTEON_CH1,
        NOTEON_CH2,
        NOTEON_CH3,
        NOTEON_CH4,
        NOTEON_CH5,
        NOTEON_CH6,
        NOTEON_CH7,
        /// <summary>
        /// MIDIの待ち
        /// </summary>
        FG_WAITM_N,
        BG1_WAITM_N,
        BG2_WAITM_N,
        /// <summary>
        /// ゼロ以外を指定すると
        /// チャネルXは音をならすが、
        /// その音量は定義より小さく抑えられる
        /// </summary>
        M_CH0_VOL,
        /// <summary>
        /// Volume members use CH0 to CH7.
        /// </summary>
        M_CH1_VOL,
        M_CH2_VOL,
        M_CH3_VOL,
        M_CH4_VOL,
        M_CH5_VOL,
        M_CH6_VOL,
        M_CH7_VOL,
        /// <summary>
        /// FG PWM サウンド再生
        /// </summary>
        FG_PLAYPWM,
        /// <summary>
        /// BG1　PWM サウンド再生
        /// </summary>
        BG1_PLAYPWM,
        /// <summary>
        /// BG2　PWM サウンド再生
        /// </summary>
        BG2_PLAYPWM,
        /// <summary>
        /// FG　PWM サウンド再生（停止可）
        /// </summary>
        FG_PLAYPWMS,
        /// <summary>
        /// BG1　PWM サウンド再生（停止可）
        /// </summary>
        BG1_PLAYPWMS,
        /// <summary>
        /// BG2　PWM サウンド再生（停止可）
        /// </summary>
        BG2_PLAYPWMS,
        /// <summary>
        /// FG PWM サウンド再生
        /// </summary>
        FG_PLAYPWMR,
        /// <summary>
        /// BG1　PWM サウンド再生
        /// </summary>
        BG1_PLAYPWMR,
        /// <summary>
        /// BG2　PWM サウンド再生
        /// </summary>
        BG2_PLAYPWMR,
        /// <summary>
        /// PWM サウンド再生待ち
        /// </summary>
        FG_WAITPN,
        BG1_WAITPN,
        BG2_WAITPN,
        /// <summary>
        /// PWMサウンドの再生を停止する
        /// </summary>
        STOPPWM,
        /// <summary>
        /// PWMサウンドの再生を再開する
        /// </summary>
        RESUMEPWM,
        /// <summary>
        /// PWMサウンドの再生を一時停止する
        /// 「停止」と違い、再開できる。
        /// </summary>
        PAUSEPWM,
        /// <summary>
        /// PWM キャリア周波数生成ピン
        /// </summary>
        PWMOUT_XI,

        /// <summary>
        /// FGループのタイムラグを作る
        /// </summary>
        FG_DELAY,
        BG1_DELAY,
        BG2_DELAY,
        /// <summary>
        /// ステータスをセットして処理を停止、WAITDで停止
        /// </summary>
        SDELAY,
        STOP_DELAY,
        /// <summary>
        /// FGがループ中の場合のみ有効
        /// </summary>
        FG_DELAY_OVER1S,
        BG1_DELAY_OVER1S,
        BG2_DELAY_OVER1S,
        /// <summary>
        /// FGループのタイムラグの終了待ち
        /// </summary>
        FG_WAITD_N,
        BG1_WAITD_N,
        BG2_WAITD_N,
        ALL_WAITD_N,
        /// <summary>
        /// タイムラグの間をスキップする
        /// </summary>
        STOPD_FG,
        STOPD_BG1,
        STOPD_BG2,
        /// <summary>
        /// ループを停止し、休止する
        /// </summary>
        PAUSED_FG,
        PAUSED_BG1,
        PAUSED_BG2,
        /// <summary>
        /// 休止しているループを再開する
        /// </summary>
        RESUMED_FG,
        RESUMED_BG1,
        RESUMED_BG2,
        /// <summary>
        /// 次に再生する音声に割り込みをかける
        /// 戻ってきたらVDDが制限される。
        /// 他のサウンド制御ビットは無効
        /// </summary>
        SPI_PLAYV,
        /// <summary>
        /// 次に再生する音声に割り込みをかける
        /// 戻ってきたらVDDが制限される。
        /// 他のサウンド制御ビットは無効
        /// </summary>
        SPI_PLAYV_R,
        /// <summary>
        /// 次に再生する音声に割り込みをかける
        /// 戻ってきたらVDDが制限される。
        /// SPI_PLAYVSが再生された場合、分岐する
        /// </summary>
        SPI_PLAYVS,
        /// <summary>
        /// 次に再生する音声に割り込みをかける
        /// 戻ってきたらVDDが制限される。
        /// SPI_PLAYVSが再生された場合、分岐する
        /// </summary>
        SPI_PLAYVS_R,
        /// <summary>
        /// 次にAPC再生する音声に割り込みをかける
        /// 戻ってきたらVDDが制限される。
        /// 他のサウンド制御ビットは無効
        /// </summary>
        SPI_PLAYS,
        /// <summary>
        /// 次にAPC再生する音声に割り込みをかける
        /// 戻ってきたらVDDが制限される。
        /// 他のサウンド制御ビットは無効
        /// </summary>
        SPI_PLAYS_R,
        /// <summary>
        /// 次にSPIによって再生される予定の音声を再生しない命令
        /// SPI_PLAYV命令の直後でのみ有効
        /// 
        /// </summary>
        SPI_PAUSE,
        /// <summary>
        /// 上記SPI_PAUSEで停止した再生を再開する命令
        /// </summary>
        SPI_RESUME,
        /// <summary>
        /// SPIによって再生される予定のAPC音声を再生しない命令
        /// 上記SPI_PLAYS命令の直後でのみ有効
        /// </summary>
        SPI_STOP,
        /// <summary>
        /// SPIによったサウンドの待ち
        /// 
        /// </summary>
        SPI_WAITV,
        /// <summary>
        /// SPI トリガ用
        /// </summary>
        FG_SERIAL_TRIGGER,
        BG1_SERIAL_TRIGGER,
        BG2_SERIAL_TRIGGER,
        /// <summary>
        /// 割込の最後で指定すると、再生速度の自動調整機能がオフになる
        /// </summary>
        RADJ,
        /// <summary>
        /// ソフトウェア的に電源を再投入する
        /// デジタルの動揺、レジスタの保存は行わない
        /// </summary>
        SW_RESET,
        /// <summary>
        /// 割込、サウンド、アクションの再生を終了する
        /// BGの場合は直接制御しているもののみを終了させる
        /// </summary>
        STOP,
        /// <summary>
        /// FGのサウンド、若しくはMIDIの全音の再生を終了する
        /// このあとも(アクションなどは)再生が続く可能性がある
        /// </summary>
        STOP_FG,
        /// <summary>
        /// BG1のサウンド、若しくはMIDIの全音の再生を終了する
        /// このあとも(アクションなどは)再生が続く可能性がある
        /// </summary>
        STOP_BG,
        /// <summary>
        /// BG1のサウンド、若しくはMIDIの全音の再生を終了する
        /// このあとも(アクションなどは)再生が続く可能性がある
        /// </summary>
        STOP_BG1,
        /// <summary>
        /// BG2のサウンド、若しくはMIDIの全音の再生を終了する
        /// このあとも(アクションなどは)再生が続く可能性がある
        /// </summary>
        STOP_BG2,
        /// <summary>
        /// 左シフトを実行する
        /// </summary>
        LEFT_SHIFT,
        /// <summary>
        /// 16ビット対応版 左シフトを実行する
        /// </summary>
        LEFT_SHIFT_16,
        /// <summary>
        /// Arithmetic helpers have no own comment and come next to the shift members.
        /// </summary>
        RIGHT_SHIFT,
        MULTIPLY,
        DIVIDE,
        /// <summary>
        /// 遷移コードで、{4シフト+Z}系に関係ある
        /// </summary>
        SHIFT4_INTERRUPT,
        /// <summary>
        /// 遷移コードで、{4シフト+Z}系に関係ある
        /// </summary>
        SHIFT8_INTERRUPT,
        /// <summary>
        /// 演算時の一時変数を別途定義する
        /// </summary>
        VAROP_TEMP1L,
        /// <summary>
        /// Three temporaries, each split into a low and high half.
        /// </summary>
        VAROP_TEMP1H,
        VAROP_TEMP2L,
        VAROP_TEMP2H,
        VAROP_TEMP3L,
        VAROP_TEMP3H,
        /// <summary>
        /// ボリューム、ラジアル比較値を徐々に大きくする
        /// </summary>
        RAMP_UP,
        /// <summary>
        /// ボリューム、ラジアル比較値を徐々に小さくする
        /// </summary>
        RAMP_DOWN,
        /// <summary>
        /// IR受光
        /// </summary>
        IR_RX,
        /// <summary>
        /// IR送信 FG
        /// </summary>
        FG_IR_TX,
        /// <summary>
        /// IR送信 BG1
        /// </summary>
        BG1_IR_TX,
        /// <summary>
        /// IR送信 BG2
        /// </summary>
        BG2_IR_TX,
        /// <summary>
        /// メロディーで使うパルス幅変調モードの意味を変える
        /// </summary>
        MELODY_PCT_MODE,
        /// <summary>
        /// メロディーで使うエンベロープモードの意味を変える
        /// </summary>
        MELODY_V5X_MODE,
        /// <summary>
        /// メロディーで使うADSRコマンドの意味を変える
        /// </summary>
        MELODY_ADSR_MODE,
        MELODY_INST_OVER16,
        /// <summary>
        /// メロディーで使うM5Xコマンドの意味を変える
        /// </summary>
        MELODY_M5X_V2,
        /// <summary>
        /// チャンネルにマークを設定している
        /// </summary>
        MELODY_CONTAINS_MARK,
        MELODY_CONTAINS_MARK_OVER16,
        MELODY_TENUTO,
        /// <summary>
        /// ダンパー／スステインコードで、減衰させない
        /// </summary>
        MELODY_AD_SMOOTH,
        /// <summary>
        /// MD3がX73X暗号化用のプログラムのモードになっているか否かを表す
        /// </summary>
        MD3_IS_ENCRYPTED,
        /// <summary>
        /// ピッチコードが出現した
        /// </summary>
        MELODY_PITCH_BEND,
        /// <summary>
        /// テンポ設定とクロック
        /// </summary>
        TEMPO,
        /// <summary>
        /// 除算/時間のクロックが設定されているか否か
        /// </summary>
        RFC,
        /// <summary>
        /// チェックサムの種類
        /// </summary>
        CHECKSUM,
        /// <summary>
        /// シーケンサ再生
        /// </summary>
        FG_PLAYS,
        BG1_PLAYS,
        BG2_PLAYS,
        /// <summary>
        /// 降ろし
        /// </summary>
        PAUSE_DOWN,
        /// <summary>
        /// 持ち上げ
        /// </summary>
        RESUME_UP,
        /// <summary>
        /// ターンダウン
        /// </summary>
        BREAK_FG,
        /// <summary>
        /// チャタリング防止時間
        /// </summary>
        DEBOUNCE_TIME,
        /// <summary>
        /// ミュート
        /// </summary>
        MUTE,
        /// <summary>
        /// ループ
        /// </summary>
        FG_LOOP,
        BG1_LOOP,
        BG2_LOOP,
        /// <summary>
        /// 割込
        /// </summary>
        QIO,
        /// <summary>
        /// 一時停止
        /// </summary>
        PAUSE_FG,
        PAUSE_BG1,
        PAUSE_BG2,
        /// <summary>
        /// 再開
        /// </summary>
        RESUME_FG,
        RESUME_BG1,
        RESUME_BG2,
        /// <summary>
        /// ローリングコード
        /// </summary>
        ROLLING_CODE,
        /// <summary>
        /// FD とQIOの混在
        /// </summary>
        PA_FD,
        /// <summary>
        /// Port members run PA to PF in two blocks, first FD and then QIO.
        /// </summary>
        PB_FD,
        PC_FD,
        PD_FD,
        PE_FD,
        PF_FD,
        PA_QIO,
        PB_QIO,
        PC_QIO,
        PD_QIO,
        PE_QIO,
        PF_QIO,
        /// <summary>
        /// 旧VSCコード互換を保つ
        /// </summary>
        USE_OLD_V5X,
        /// <summary>
        /// USE_OLD_V5X and USE_NEW_V5X are separate members. The enum does not make them exclusive.
        /// </summary>
        USE_NEW_V5X,
    }
}
