/*
 * Holds and validates the settings for encoding LED light patterns in one of several strip
 * formats. LEDStripEncodingConfigure keeps the output path, the chosen format and color order, a
 * linked cancellation source, a progress relay that raises ProgressChange, and a raw XML config
 * blob. Its AnalyzeConfigure parses that blob and hands each Config element to the matching
 * per-format object in Configures. Each per-format class overrides AnalyzeConfigure to read its
 * own OPTION name/value pairs, then calls the base version, which reads LEDColorOrder and runs
 * VerifyConfigure. Structural parse problems return false, while VerifyConfigure reports
 * out-of-range values by throwing ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Quaneno.Core;

namespace Quaneno.Action
{
    /// <summary>
    /// 安全點燈編碼設定，可用來切換各種點燈格式
    /// </summary>
    public class LEDStripEncodingConfigure : IActionEncodingConfigure
    {
        /// <summary>
        /// 可指定 LED 顏色排列
        /// </summary>
        public ActionEncodingColorOrder FileColorOrder { get; } = default;

        /// <summary>
        /// Holds one object per format, each built with default values. AnalyzeConfigure updates
        /// these instances in place, so a second Config element for the same format overwrites the
        /// values set by the first.
        /// </summary>
        internal Dictionary<ActionEncodingLEDStripFormat, ILEDStripEncodingConfigure> Configures = new Dictionary<ActionEncodingLEDStripFormat, ILEDStripEncodingConfigure>()
        {
            { ActionEncodingLEDStripFormat.SingleString, new SingleStringEncodingConfigure() },
            { ActionEncodingLEDStripFormat.SyncPlay, new SyncPlayEncodingConfigure() },
            { ActionEncodingLEDStripFormat.ScrollingText, new ScrollingTextEncodingConfigure() },
            { ActionEncodingLEDStripFormat.POVPendulum, new POVPendulumEncodingConfigure() }
        };

        /// <summary>
        /// Forwards each (progress, state) report to ProgressChange, with this object as the
        /// sender. When nothing is subscribed, the report is dropped.
        /// </summary>
        internal RelayProgressHandler TotalProgress { get; }

        /// <summary>
        /// 檔案輸出位置
        /// </summary>
        public string FilePath { get; }

        /// <summary>
        /// This source is linked to the caller's token, so either cancelling that token or calling
        /// Cancel cancels Token. Cancel does not cancel the caller's own token.
        /// </summary>
        private CancellationTokenSource CancellationTokenSource { get; }

        /// <summary>
        /// 可傳遞取消權杖
        /// </summary>
        public CancellationToken Token => CancellationTokenSource.Token;

        /// <summary>
        /// AnalyzeConfigure parses every Config element whatever this value is.
        /// </summary>
        internal ActionEncodingLEDStripFormat Format { get; }

        /// <summary>
        /// 進度條件
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChange;

        /// <summary>
        /// Holds XML bytes that AnalyzeConfigure parses; the value must be non-empty.
        /// </summary>
        internal byte[] ConvertConfig { get; }

        /// <summary>
        /// 點燈編碼設定
        /// </summary>
        /// <param name="filePath">檔案輸出位置</param>
        /// <param name="format">點燈格式</param>
        /// <param name="fileColorOrder">色彩順序類型</param>
        /// <param name="convertConfig">點燈格式的詳細設定</param>
        /// <param name="cancellationToken">取消權杖</param>
        public LEDStripEncodingConfigure(string filePath, ActionEncodingLEDStripFormat format, ActionEncodingColorOrder fileColorOrder, byte[] convertConfig, CancellationToken cancellationToken = default)
        {
            FilePath = filePath;
            Format = format;
            FileColorOrder = fileColorOrder;
            ConvertConfig = convertConfig;
            CancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            TotalProgress = new RelayProgressHandler((progress, state) =>
            {
                ProgressChange?.Invoke(this, new ProgressChangedEventArgs(progress, state));
            });
            // This check runs after all the assignments, including creation of the linked token
            // source, so a null or empty config still throws ArgumentException out of the
            // constructor.
            if (ConvertConfig == null || ConvertConfig.Length == 0) throw new ArgumentException("set convert config not support this function.", nameof(ConvertConfig));
        }

        /// <summary>
        /// 取消動作
        /// </summary>
        public void Cancel()
        {
            // Also cancels Token for anyone holding it.
            CancellationTokenSource.Cancel();
        }

        internal bool AnalyzeConfigure()
        {
            using (MemoryStream ms = new MemoryStream(ConvertConfig))
            {
                // Malformed XML throws from XDocument.Load rather than making this method return
                // false.
                XDocument xDocument = XDocument.Load(ms);
                // The root element name must match exactly, spelling included; any other root
                // returns false.
                XElement first_element = xDocument.Element("LEDStriConfig");
                if (first_element == null) return false;
                XAttribute xAttribute_major = first_element.Attribute("major_version");
                XAttribute xAttribute_minor = first_element.Attribute("minor_version");
                XAttribute xAttribute_reader = first_element.Attribute("reader_version");
                // All three version attributes must be present and must parse as integers. Their
                // values are not used beyond this check.
                if (xAttribute_major == null || xAttribute_minor == null || xAttribute_reader == null ||
                    !(int.TryParse(xAttribute_major.Value, out int v1) && int.TryParse(xAttribute_minor.Value, out int v2))
                    || !int.TryParse(xAttribute_reader.Value, out int v3)
                    ) return false;
                IEnumerable<XElement> configs = first_element.Elements("Config");
                foreach (XElement item in configs)
                {
                    XAttribute xAttribute_format = item.Attribute("led_strip_format");
                    // Every Config element needs a led_strip_format that parses as an
                    // ActionEncodingLEDStripFormat, either as a case-sensitive member name or as a
                    // number. Otherwise the whole analysis fails.
                    if (xAttribute_format == null || !Enum.TryParse(xAttribute_format.Value, out ActionEncodingLEDStripFormat _format)) return false;
                    // Formats with no entry in Configures are skipped. A false from any format's
                    // parser stops the loop at once, leaving formats parsed earlier already
                    // updated.
                    if (Configures.ContainsKey(_format))
                        if (!Configures[_format].AnalyzeConfigure(item))
                            return false;
                }

            }
            // The result is also true when the document has no Config elements.
            return true;
        }
    }

    #region 單條點燈

    /// <summary>
    /// 單條點燈格式
    /// </summary>
    public class SingleStringEncodingConfigure : AbstractLEDStripEncodingConfigure
    {
        /// <summary>
        /// 單條點燈格式
        /// </summary>
        /// <param name="ledColorOrder">LED 排列格式</param>
        public SingleStringEncodingConfigure(ActionEncodingColorOrder ledColorOrder = default) : base(ledColorOrder)
        {
        }

        /// <summary>
        /// This format has no settings of its own, so only the color order from the base parser
        /// applies.
        /// </summary>
        internal override void VerifyConfigure()
        {
        }
    }

    #endregion

    #region 多音演奏
    /// <summary>
    /// 多音演奏點燈格式
    /// </summary>
    public class SyncPlayEncodingConfigure : AbstractLEDStripEncodingConfigure
    {
        /// <summary>
        /// 個別 LED 長度
        /// </summary>
        public int[] LEDPinCounts { get; private set; }

        /// <summary>
        /// 重排 LED PIN 的索引
        /// </summary>
        public int[] ReorderIndexs { get; private set; } = null;

        /// <summary>
        /// 多音演奏點燈格式
        /// </summary>
        /// <param name="ledColorOrder">LED 排列順序</param>
        /// <param name="ledPinCounts">個別 LED 長度</param>
        /// <param name="reorderIndexs">重排 LED PIN 的索引</param>
        public SyncPlayEncodingConfigure(ActionEncodingColorOrder ledColorOrder = default, int[] ledPinCounts = null, int[] reorderIndexs = null) : base(ledColorOrder)
        {
            // Without counts, a single output of 97 LEDs is assumed. The constructor validates at
            // once, so bad arguments throw here.
            LEDPinCounts = ledPinCounts ?? new int[] { 97 };
            ReorderIndexs = reorderIndexs;
            VerifyConfigure();
        }

        /// <summary>
        /// 解析 XElement 為 SyncPlayEncodingConfigure
        /// </summary>
        /// <param name="element">XML element</param>
        /// <returns></returns>
        public override bool AnalyzeConfigure(XElement element)
        {
            // LEDPinCounts is required. An empty value splits into one empty item, which fails int
            // parsing and returns false.
            if (!TryParse(element, "LEDPinCounts", out string value)) return false;
            string[] array = (value ?? string.Empty).Split(',');
            List<int> temp = new List<int>();
            foreach (string item in array)
            {
                // int.TryParse accepts spaces around a number, so "60, 60, 30" parses to three
                // counts.
                if (!int.TryParse(item, out int it))
                    return false;
                temp.Add(it);
            }
            // The counts are stored before verification, so a later failure leaves these new
            // counts in place.
            LEDPinCounts = temp.ToArray();
            // When ReorderIndexs is missing or empty, the indexes held before are kept.
            if (TryParse(element, "ReorderIndexs", out value) && !string.IsNullOrEmpty(value))
            {
                array = value.Split(',');
                temp = new List<int>();
                foreach (string item in array)
                {
                    if (!int.TryParse(item, out int it))
                        return false;
                    temp.Add(it);
                }
                ReorderIndexs = temp.ToArray();
            }

            return base.AnalyzeConfigure(element);
        }

        internal override void VerifyConfigure()
        {
            // Allows 1 to 16 outputs, each with 1 to 65534 LEDs.
            if (!(LEDPinCounts.Length > 0 && LEDPinCounts.Length <= 16) || LEDPinCounts.Any(item => item <= 0 || !(item < UInt16.MaxValue)))
                throw new ArgumentException("set led pin count not support this function.", nameof(LEDPinCounts));
            // There must be one reorder index per output, each pointing at a valid output. With
            // counts 60,60,30, "2,0,1" passes, while "3,0,1" or "0,1" throws.
            if (ReorderIndexs != null)
                if (ReorderIndexs.Length != LEDPinCounts.Length || ReorderIndexs.Any(item => item >= LEDPinCounts.Length || item < 0))
                    throw new ArgumentException("set reorder index not support this function.", nameof(ReorderIndexs));
        }
    }
    #endregion

    #region 流動色環
    /// <summary>
    /// 流動色環
    /// </summary>
    public class ScrollingTextEncodingConfigure : AbstractLEDStripEncodingConfigure
    {
        /// <summary>
        /// 色環格式類別
        /// </summary>
        public MatrixFormat MatrixFormat { get; private set; } = MatrixFormat.Type1;

        /// <summary>
        /// 色環模組單元
        /// </summary>
        public byte MatrixUnit { get; private set; } = 8;

        /// <summary>
        /// 色環寬度
        /// </summary>
        public ushort LEDWidth { get; private set; } = 8;

        /// <summary>
        /// 色環長度
        /// </summary>
        public ushort LEDLength { get; private set; } = 8;

        /// <summary>
        /// 重排格式
        /// </summary>
        public int[] ReorderIndexs { get; private set; } = null;

        /// <summary>
        /// 色環文字旋轉
        /// </summary>
        public MatrixRotate MatrixRotate { get; private set; } = MatrixRotate.Zero;

        /// <summary>
        /// 流動色環
        /// </summary>
        /// <param name="ledColorOrder">LED 顏色排列</param>
        /// <param name="matrixFormat">色環格式</param>
        /// <param name="matrixUnit">色環模組單元</param>
        /// <param name="ledWidth">色環寬度</param>
        /// <param name="ledLength">色環長度</param>
        /// <param name="reorderIndexs">重排格式</param>
        /// <param name="matrixRotate">色環文字旋轉</param>
        public ScrollingTextEncodingConfigure(ActionEncodingColorOrder ledColorOrder = default, MatrixFormat matrixFormat = MatrixFormat.Type1, byte matrixUnit = 8, ushort ledWidth = 8, ushort ledLength = 8, int[] reorderIndexs = null, MatrixRotate matrixRotate = MatrixRotate.Zero) : base(ledColorOrder)
        {
            // The constructor stores the values without calling VerifyConfigure, so they are
            // checked only when AnalyzeConfigure runs.
            MatrixFormat = matrixFormat;
            MatrixUnit = matrixUnit;
            LEDWidth = ledWidth;
            LEDLength = ledLength;
            ReorderIndexs = reorderIndexs;
            MatrixRotate = matrixRotate;
        }

        /// <summary>
        /// 解析 XElement 為 ScrollingTextEncodingConfigure
        /// </summary>
        /// <param name="element">XML element</param>
        /// <returns></returns>
        public override bool AnalyzeConfigure(XElement element)
        {
            // MatrixFormat, MatrixUnit, LEDLength and LEDWidth are all required and must parse
            // into their types. A unit above 255 or a size above 65535 therefore returns false.
            if (!TryParse(element, "MatrixFormat", out string value) || !Enum.TryParse<MatrixFormat>(value, out MatrixFormat matrixF))
                return false;
            MatrixFormat = matrixF;
            if (!TryParse(element, "MatrixUnit", out value) || !byte.TryParse(value, out byte matrixU))
                return false;
            MatrixUnit = matrixU;
            if (!TryParse(element, "LEDLength", out value) || !UInt16.TryParse(value, out ushort ledL))
                return false;
            LEDLength = ledL;
            if (!TryParse(element, "LEDWidth", out value) || !UInt16.TryParse(value, out ushort ledW))
                return false;
            LEDWidth = ledW;
            // ReorderIndexs is optional; a missing or empty value keeps the earlier indexes.
            if (TryParse(element, "ReorderIndexs", out value) && !string.IsNullOrEmpty(value))
            {
                string[] array = value.Split(',');
                List<int> temp = new List<int>();
                foreach (string item in array)
                {
                    if (!int.TryParse(item, out int it))
                        return false;
                    temp.Add(it);
                }
                ReorderIndexs = temp.ToArray();
            }
            // MatrixRotate is optional. If present, it must parse as a MatrixRotate value; if
            // absent, the earlier rotation is kept.
            if (TryParse(element, "MatrixRotate", out value))
            {
                if (!Enum.TryParse<MatrixRotate>(value, out MatrixRotate matrixR))
                    return false;
                MatrixRotate = matrixR;
            }
            return base.AnalyzeConfigure(element);
        }

        internal override void VerifyConfigure()
        {
            // The unit must be 1, 8 or 16. Checking this first also keeps the modulo operations
            // below from dividing by zero.
            if (new[] { 1, 8, 16 }.All(item => item != MatrixUnit))
                throw new ArgumentException("set matrix unit not support this function.", nameof(MatrixUnit));

            // Width and length must be multiples of the unit, so the panel splits into whole
            // modules.
            if (LEDWidth % MatrixUnit != 0)
                throw new ArgumentException("set led width not support this function.", nameof(LEDWidth));

            if (LEDLength % MatrixUnit != 0)
                throw new ArgumentException("set led length not support this function.", nameof(LEDLength));

            if (ReorderIndexs != null)
            {
                // Gives the number of modules. For example, width 32, length 16 and unit 8 give 4
                // × 2 = 8, so ReorderIndexs needs eight entries, each from 0 to 7.
                int maxUnitCount = (LEDWidth / MatrixUnit) * (LEDLength / MatrixUnit);
                if (ReorderIndexs.Length != maxUnitCount || ReorderIndexs.Any(item => item >= maxUnitCount || item < 0))
                    throw new ArgumentException("set reorder index not support this function.", nameof(ReorderIndexs));
            }
        }
    }
    #endregion

    #region POV擺臂
    /// <summary>
    /// POV 擺桿
    /// </summary>
    public class POVPendulumEncodingConfigure : AbstractLEDStripEncodingConfigure
    {
        /// <summary>
        /// LED PIN 長度
        /// </summary>
        public int LEDPinCount { get; private set; } = 1;
        /// <summary>
        /// LED 長度
        /// </summary>
        public int LEDCount { get; private set; } = 97;
        /// <summary>
        /// 擺臂解析度
        /// </summary>
        public int Resolution { get; private set; } = 1;
        /// <summary>
        /// 擺臂電壓極性
        /// </summary>
        public PendulumPolarity Polarity { get; private set; } = PendulumPolarity.Positive;
        /// <summary>
        /// LED 資料排列
        /// </summary>
        public Sequence LEDSequence { get; private set; } = Sequence.Reverse;
        /// <summary>
        /// 重排 LED PIN 的索引
        /// </summary>
        public int[] ReorderIndexs { get; private set; } = null;

        /// <summary>
        /// POV 擺桿
        /// </summary>
        /// <param name="ledColorOrder">LED 排列格式</param>
        /// <param name="ledPinCount">LED PIN 長度</param>
        /// <param name="ledCount">LED 長度</param>
        /// <param name="resolution">擺臂解析度</param>
        /// <param name="rlarity">擺臂電壓極性</param>
        /// <param name="ledSequence">LED 資料排列</param>
        /// <param name="reorderIndexs">重排 LED PIN 的索引</param>
        public POVPendulumEncodingConfigure(ActionEncodingColorOrder ledColorOrder = default, int ledPinCount = 1, int ledCount = 97, int resolution = 1, PendulumPolarity rlarity = PendulumPolarity.Positive, int[] reorderIndexs = null, Sequence ledSequence = Sequence.Reverse) : base(ledColorOrder)
        {
            // The defaults give one output of 97 LEDs with resolution 1. The values are verified
            // right away, so bad arguments throw.
            LEDPinCount = ledPinCount;
            LEDCount = ledCount;
            Resolution = resolution;
            Polarity = rlarity;
            LEDSequence = ledSequence;
            ReorderIndexs = reorderIndexs;
            VerifyConfigure();
        }

        /// <summary>
        /// 解析 XElement 為 POVPendulumEncodingConfigure
        /// </summary>
        /// <param name="element">XML element</param>
        /// <returns></returns>
        public override bool AnalyzeConfigure(XElement element)
        {
            if (!TryParse(element, "LEDPinCount", out string value) || !int.TryParse(value, out int ledPC))
                return false;
            LEDPinCount = ledPC;
            if (!TryParse(element, "LEDCount", out value) || !int.TryParse(value, out int ledC))
                return false;
            LEDCount = ledC;
            // Resolution is parsed as a byte, so values above 255 return false here. A value of 0
            // passes parsing and is left for VerifyConfigure to reject.
            if (!TryParse(element, "Resolution", out value) || !byte.TryParse(value, out byte resl))
                return false;
            Resolution = resl;
            if (!TryParse(element, "Polarity", out value) || !Enum.TryParse<PendulumPolarity>(value, out PendulumPolarity polarity))
                return false;
            Polarity = polarity;
            // Polarity and LEDSequence are required enum values. ReorderIndexs below is optional
            // and keeps its earlier value when missing or empty.
            if (!TryParse(element, "LEDSequence", out value) || !Enum.TryParse<Sequence>(value, out Sequence ledSequence))
                return false;
            LEDSequence = ledSequence;
            if (TryParse(element, "ReorderIndexs", out value) && !string.IsNullOrEmpty(value))
            {
                string[] array = value.Split(',');
                List<int> temp = new List<int>();
                foreach (string item in array)
                {
                    if (!int.TryParse(item, out int it))
                        return false;
                    temp.Add(it);
                }
                ReorderIndexs = temp.ToArray();
            }

            return base.AnalyzeConfigure(element);
        }

        internal override void VerifyConfigure()
        {
            // Requires a pin count of 1–16, an LED count of 1–65534 and a resolution of 1–255.
            // ReorderIndexs is not checked here.
            if (LEDPinCount <= 0 || LEDPinCount > 16)
                throw new ArgumentException("set led pin count not support this function.", nameof(LEDPinCount));
            if (LEDCount <= 0 || !(LEDCount < UInt16.MaxValue))
                throw new ArgumentException("set led count not support this function.", nameof(LEDCount));
            if (Resolution <= 0 || Resolution > 255)
                throw new ArgumentException("set resolution not support this function.", nameof(Resolution));

        }
    }

    #endregion

    /// <summary>
    /// LED 點燈格式編碼設定抽象類
    /// </summary>
    public abstract class AbstractLEDStripEncodingConfigure : ILEDStripEncodingConfigure
    {
        /// <summary>
        /// 配置校驗方法
        /// </summary>
        internal abstract void VerifyConfigure();
        /// <summary>
        /// 抽象 LED 點燈編碼類
        /// </summary>
        /// <param name="ledColorOrder">LED 顏色排列</param>
        public AbstractLEDStripEncodingConfigure(ActionEncodingColorOrder ledColorOrder = default) => LEDColorOrder = ledColorOrder;

        /// <summary>
        /// LED 顏色排列
        /// </summary>
        public ActionEncodingColorOrder LEDColorOrder { get; private set; }

        /// <summary>
        /// Finds an OPTION child by its name attribute, compared case-sensitively, and returns its
        /// value attribute. For example, an OPTION with name LEDCount and value 144 yields "144".
        /// Scanning stops at the first match, so with duplicate names the first one wins.
        /// </summary>
        internal bool TryParse(XElement element, string name, out string value)
        {
            value = null;
            IEnumerable<XElement> options = element.Elements("OPTION");
            foreach (var item in options.Select(subElement => new Tuple<XAttribute, XAttribute>(subElement.Attribute("name"), subElement.Attribute("value"))))
            {
                // An OPTION missing either attribute ends the search with false, even if the
                // wanted name appears later.
                if (item.Item1 == null || item.Item2 == null) return false;
                if (item.Item1.Value != name) continue;
                value = item.Item2.Value;
                return true;
            }
            // When no OPTION matches, value stays null.
            return false;
        }

        /// <summary>
        /// 解析 XElement 為 LEDStripEncodingConfigure
        /// </summary>
        /// <param name="element">XML element</param>
        /// <returns></returns>
        public virtual bool AnalyzeConfigure(XElement element)
        {
            // Every format requires LEDColorOrder.
            if (!TryParse(element, "LEDColorOrder", out string value) || !Enum.TryParse(value, out ActionEncodingColorOrder ledColorOrder))
                return false;
            LEDColorOrder = ledColorOrder;
            // This runs after the derived override has stored its values, so the checks see the
            // whole new configuration. A failure throws ArgumentException instead of returning
            // false.
            VerifyConfigure();
            return true;
        }
    }
}
