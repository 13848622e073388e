/*
 * Reads and writes the sentence list as CSV, and the base class names the columns so the writer's
 * headers and the reader's lookups use the same strings. The writer puts out one header row and
 * one row per action, with 1-based sentence and picture numbers and, for CircleStepping, one hex
 * word per step. The reader finds each value by its header name and parses the rows into a
 * SetneceResult of plain sentences and actions. It also turns the hex words back into step maps.
 * Any value that fails to parse makes Read return false with whatever it had gathered so far.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Collections;
using System.Globalization;
using Quaneno.QFan.Wpf.Core;
using NYEnum = Quaneno.QFan.Wpf.NYEnum;

namespace Quaneno.QFan.Wpf.Files.CSV
{
    class CSV_Sentence
    {
        /// <summary>
        /// 序列
        /// </summary>
        public string Sentence { get { return "Sentence"; } }
        /// <summary>
        /// 圖片
        /// </summary>
        public string Picture { get { return "Picture"; } }
        /// <summary>
        /// 效果
        /// </summary>
        public string Effect { get { return "Effect"; } }
        /// <summary>
        /// 反轉
        /// </summary>
        public string Invert { get { return "Invert"; } }
        /// <summary>
        /// 循環
        /// </summary>
        public string Loop { get { return "Loop"; } }
        /// <summary>
        /// 時長
        /// </summary>
        public string Duration { get { return "Duration"; } }
        /// <summary>
        /// 詠動幀模式下的時長
        /// </summary>
        public string VixenDuration { get { return "VixenDuration"; } }
        /// <summary>
        /// 頻率
        /// </summary>
        public string Frequency { get { return "Frequency"; } }

        /// <summary>
        /// 方向
        /// </summary>
        public string Direction { get { return "Direction"; } }
        /// <summary>
        /// 流水燈模式
        /// </summary>
        public string FlowingEffect { get { return "FlowingEffect"; } }

        /// <summary>
        /// 旋轉模式
        /// </summary>
        public string RotationEffect { get { return "RotationEffect"; } }
        /// <summary>
        /// STEP 占用的數量
        /// </summary>
        public string STEP { get { return "STEP"; } }
        /// <summary>
        /// STEP信息
        /// </summary>
        public string STEPInfo { get { return "STEPInfo"; } }
    }

    class CSV_Sentence_Reader : CSV_Sentence
    {
        /// <summary>
        /// Returns true only when every data row parses. r always carries the path, even on
        /// failure.
        /// </summary>
        public bool Read(string path, int LED_Count, out SetneceResult r)
        {
            r = new SetneceResult()
            {
                FilePath = path
            };
            if (!File.Exists(path))
            {
                return false;
            }
            string[] l = File.ReadAllLines(path);
            // The header is split on commas and spaces with empty parts dropped, so the writer's
            // ", " separator gives clean column names.
            List<string> columns = new List<string>(l[0].Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries));

            for (int i = 1; i < l.Length; i++)
            {
                // Rows are split on commas only; GetValue trims each field.
                string[] items = l[i].Split(',');
                // A row with fewer than 11 fields stops the whole read.
                if (items.Length < 11)
                {
                    return false;
                }
                int sentenceIndex = 0;
                // Sentence numbers are 1-based in the file. After the decrement, any number
                // outside the current list starts a new sentence at the end. For example, rows
                // numbered 1, 1, 5 fill sentence 0 twice and then add sentence 1, because 4 is
                // past the end.
                if (GetValue(columns, items, Sentence, out string value))
                {
                    if (!int.TryParse(value, out sentenceIndex))
                    {
                        return false;
                    }
                    sentenceIndex--;
                    if (sentenceIndex < 0 || sentenceIndex >= r.Sentences.Count)
                    {
                        r.Sentences.Add(new SetneceResult.Sentence());
                        sentenceIndex = r.Sentences.Count - 1;
                    }
                }

                var sentence = r.Sentences[sentenceIndex];
                SetneceResult.Action action = new SetneceResult.Action();
                int pic;
                // Stored 0-based, so the writer's 0 for a missing picture becomes -1.
                if (GetValue(columns, items, Picture, out value))
                {
                    if (!int.TryParse(value, out pic))
                    {
                        return false;
                    }
                    action.Pic = pic - 1;
                }
                NYEnum.ActionType type;
                if (GetValue(columns, items, Effect, out value))
                {
                    if (!Enum.TryParse(value, out type))
                    {
                        return false;
                    }
                    action.ActionType = type;
                }
                bool invert;
                if (GetValue(columns, items, Invert, out value))
                {
                    if (!bool.TryParse(value, out invert))
                    {
                        return false;
                    }
                    action.Invert = invert;
                }
                bool loop;
                // Only the last row of a sentence carries a value, and empty fields fail TryParse
                // and are skipped. The OR keeps Loop true once any row sets it.
                if (GetValue(columns, items, Loop, out value) &&
                    bool.TryParse(value, out loop))
                {
                    sentence.Loop |= loop;
                }
                if (GetValue(columns, items, Duration, out value))
                {
                    // The invariant culture matches the writer, so decimals use a dot whatever the
                    // system locale.
                    if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float duration))
                    {
                        return false;
                    }
                    action.Duration = duration;
                }
                if (GetValue(columns, items, VixenDuration, out value))
                {
                    if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float duration))
                    {
                        return false;
                    }
                    action.VixenDuration = duration;
                }
                if (GetValue(columns, items, Frequency, out value))
                {
                    if (!float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float freq))
                    {
                        return false;
                    }
                    action.Frequency = freq;
                }
                if (GetValue(columns, items, Direction, out value))
                {
                    // The writer puts out enum names with ToString, so those names parse back
                    // here.
                    if (!Enum.TryParse(value, out NYEnum.DirectionType dir))
                    {
                        return false;
                    }
                    action.Direction = dir;
                }
                if (GetValue(columns, items, FlowingEffect, out value))
                {
                    if (!Enum.TryParse(value, out NYEnum.FlowingEffectType flow))
                    {
                        return false;
                    }
                    action.FlowingEffect = flow;
                }
                if (GetValue(columns, items, RotationEffect, out value))
                {
                    if (!Enum.TryParse(value, out NYEnum.RotationEffectType rotation))
                    {
                        return false;
                    }
                    action.RotationEffect = rotation;
                }
                if (GetValue(columns, items, STEP, out value))
                {
                    if (!int.TryParse(value, out int step))
                    {
                        return false;
                    }
                    action.Step = step;
                }
                // Per-step hex words start at the STEPInfo column. The loop stops after Step words
                // or at the end of the row, so rows with no words leave the map empty.
                try
                {
                    int start = columns.IndexOf(STEPInfo);
                    for (int j = 0; j < action.Step && j + start < items.Length; j++)
                    {
                        string step = items[j + start].Trim();
                        if (step != string.Empty)
                        {
                            // Bit k of the word is LED k; for example, "5" lights LEDs 0 and 2 of
                            // step j. Bad hex throws and is caught below.
                            uint s = Convert.ToUInt32(step, 16);
                            for (int k = 0; k < LED_Count; k++)
                            {
                                action.ControlMap[j, k] = ((s >> k) % 2) == 1;
                            }
                        }
                    }
                }
                catch
                {
                    // Any conversion error ends the read as a failure.
                    return false;
                }
                sentence.Add(action);
            }

            return true;
        }

        /// <summary>
        /// Finds a field by its header position, so the column order in the file can vary. When the
        /// column is absent it returns false and an empty string, and the caller keeps the action's
        /// default.
        /// </summary>
        private bool GetValue(IList<string> columns, IList<string> items, string key, out string value)
        {
            int index = columns.IndexOf(key);
            if (index > -1)
            {
                value = items[index].Trim();
                return true;
            }
            value = string.Empty;
            return false;
        }
    }

    /// <summary>
    /// 圖庫Sentence CSV 輸出
    /// </summary>
    class CSV_Sentence_Writer : CSV_Sentence
    {
        /// <summary>
        /// Writes nothing, not even a header, when there are no sentences.
        /// </summary>
        public void Write(string path, Model.DataItem item)
        {
            if (item.ActionService.Sentences?.Count > 0)
            {
                StringBuilder rs = new StringBuilder();
                rs.AppendLine(Sentence + ", " +
                              Picture + ", " +
                              Effect + ", " +
                              Invert + ", " +
                              Loop + ", " +
                              Duration + ", " +
                              VixenDuration + ", " +
                              Frequency + ", " +
                              Direction + ", " +
                              FlowingEffect + ", " +
                              RotationEffect + ", " +
                              STEP + ", " +
                              STEPInfo);

                for (int j = 0; j < item.ActionService.Sentences.Count; j++)
                {
                    var sentence = item.ActionService.Sentences[j];
                    foreach (var p in sentence)
                    {
                        // IndexOf gives -1 for a picture not in the list, which is written as 0;
                        // other pictures are numbered from 1.
                        int selected = item.PicService.Items.IndexOf(p.Graphic);
                        // The loop flag goes only on a sentence's last action; other rows leave
                        // that field empty.
                        string loop = sentence.IndexOf(p) == sentence.Count - 1 ? sentence.Loop.ToString() : string.Empty;
                        rs.Append($"{j + 1}" +
                                  $", {selected + 1}" +
                                  $", {p.ActionType}" +
                                  $", {p.Invert}" +
                                  $", " + loop +

                                  $", {p.Duration.ToString(CultureInfo.InvariantCulture)}" +
                                  $", {p.VixenDuration.ToString(CultureInfo.InvariantCulture)}" +
                                  $", {p.Frequency.ToString(CultureInfo.InvariantCulture)}" +
                                  $", {p.Direction}" +
                                  $", {p.FlowingEffect}" +
                                  $", {p.RotationEffect}" +
                                  $", {p.Step}");
                        // Only CircleStepping adds hex words after the fixed columns. Other
                        // actions write their Step count alone.
                        if (p.ActionType == NYEnum.ActionType.CircleStepping)
                        {
                            for (int i = 0; i < p.Step; i++)
                            {
                                // Packs LED k into bit k, so LEDs 0 and 2 give 5. It is written as
                                // uppercase hex with no prefix, which Convert.ToUInt32 with base
                                // 16 reads back.
                                uint data = 0;
                                for (int k = 0; k < item.PicService.LedCount; k++)
                                {
                                    uint usedbit = (uint)(p.ControlMap[i, k] ? 1 : 0);
                                    data |= usedbit << k;
                                }
                                rs.Append($", {data.ToString("X")}");
                            }
                        }
                        rs.AppendLine();
                    }
                }

                File.WriteAllText(path, rs.ToString());
            }
        }
    }

    /// <summary>
    /// Plain holder for a parsed CSV before its values are applied to ActionItems.
    /// </summary>
    class SetneceResult
    {
        public string FilePath { get; set; }
        public int LEDCount { get; set; }
        public IList<Sentence> Sentences { get; } = new List<Sentence>();

        /// <summary>
        /// One sentence: its actions in file order plus a loop flag.
        /// </summary>
        internal class Sentence : List<Action>
        {
            public bool Loop { get; set; }
        }
        internal class Action
        {
            /// <summary>
            /// Zero-based picture index; -1 when the file held 0.
            /// </summary>
            public int Pic { get; set; }
            public NYEnum.ActionType ActionType { get; set; }
            public bool Invert { get; set; }
            public float Duration { get; set; }
            public float VixenDuration { get; set; }
            public float Frequency { get; set; }
            public NYEnum.DirectionType Direction { get; set; }
            public NYEnum.FlowingEffectType FlowingEffect { get; set; }
            public NYEnum.RotationEffectType RotationEffect { get; set; }
            public int Step { get; set; }
            public ControlBitMap ControlMap { get; } = new ControlBitMap();
        }
    }
}
