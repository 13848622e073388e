using System;

namespace Quaneno.Action.Core
{
  /// <summary>
  /// Qio 節點轉換類型
  /// </summary>
  [Serializable]
  public enum QioNodeType : byte
  {
    /// <summary>
    /// The high nibble of each value selects the transition kind, from 0x00 up to 0xB0, which
    /// leaves the low nibble free. Each trailing comment lists the bit widths of that kind's
    /// parameters.
    /// </summary>
    WP_LEVEL_LOW = 0x00,      // 準位-低 2位元準位
    WP_LEVEL_HIGH = 0x10,     // 準位-高 2位元準位
    WP_RAMP_LINEAR = 0x20,    // 漸層-線性 2位元步距
    WP_RAMP_LOG = 0x30,      // 漸層-對數 2位元 
    WP_RAMP_LIGHT_BULB = 0x40,  // 漸層-燈絲 
    WP_RAMP_CUSTOMIZE = 0x50,  // 漸層-客制 
    WP_LEVEL_CONTROL = 0x60,  // 準位-控制 2位元準位 6位元濾波
    WP_FLASHING = 0x70,     // 閃爍 8位元準位 4位元周期 4位元佔空比
    WP_CURVE = 0x80,      // 曲線 1位元開始高低 2位元次數 4位元周期
    WP_AUTO_TALKER = 0x90,    // 自動轉播 8位元音量 8位元周期 7位元次數 1位元選擇方式
    /// <summary>
    /// Values must stay multiples of 0x10 so the low nibble stays free for the parameter bits.
    /// </summary>
    WP_COLOR_CONTROL = 0xA0,  // 色彩轉換 1位元方式 
    WP_POWER_METER = 0xB0     // 電源計量 2位元匯流排 
  }
}
