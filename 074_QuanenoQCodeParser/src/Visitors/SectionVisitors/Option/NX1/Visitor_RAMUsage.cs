/*
 * Parses the RAM usage option into a list of audio feature sets. The value is split on commas into
 * groups, and each group is split on '+' into feature names. Every group becomes one
 * AudioOptionItem that is appended to ParseInfo.Options.AudioOptions. Feature names set boolean
 * flags, and anything else is tried against the codec helpers (Subband, SBC2, ADM, ADPCM, PCM),
 * which may store a count taken from an 'x<n>' suffix. A group with an unrecognized name is
 * reported against the statement and is not added, but the remaining groups are still processed.
 */
#region

using System;
using System.Text.RegularExpressions;
using Quaneno.CodeDom.QCode;
using Quaneno.QCode.Core;
using Quaneno.QCode.Core.Token;

#endregion

namespace Quaneno.QCode.Parser.Visitors.SectionVisitors.Option.NX1
{
    internal class Visitor_RAMUsage : OptionItemVisitor
    {
        public Visitor_RAMUsage(OptionAndIOPinSectionsVisitor visitor) : base(visitor)
        {
            this.Service.TokenTable.AddRange(new[]
                                              {
                                                  Tokens_RAMUsage.RAM_Usage,

                                              });
        }

        public override void Visit()
        {
            CodeVariableAssignStatement stmt;
            string value;

            // When no RAM_Usage statement or value is available, the audio option list is left
            // untouched.
            if (!GetValue(Tokens_RAMUsage.RAM_Usage, out stmt, out value))
            {
                return;
            }

            // RemoveEmptyEntries drops empty groups, so 'melody+celp,,Record' yields two groups,
            // 'melody+celp' and 'Record', and an empty value adds nothing.
            var values = value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var val in values)
            {
                AudioOptionItem item;

                // Parts are not trimmed here; AudioOption trims each one, so 'melody + celp' still
                // yields the parts 'melody' and 'celp'.
                if (AudioOption(val.Split(new[] { '+' }, StringSplitOptions.RemoveEmptyEntries), out item))
                {
                    ParseInfo.Options.AudioOptions.Add(item);
                }
                else
                {
                    // The error is raised once per bad group and the loop continues, so one
                    // statement can report several invalid values.
                    ERROR_INVALID_VALUE(stmt);
                }
            }
        }


        /// <summary>
        /// Builds one item from the '+'-separated parts of a group, and flags only ever turn on.
        /// When a codec count is given more than once, the last assignment wins. Returns false at
        /// the first unrecognized part and leaves item partly filled; the caller then discards it.
        /// </summary>
        private bool AudioOption(string[] array, out AudioOptionItem item)
        {
            item = new AudioOptionItem();

            foreach (var option in array)
            {
                var value = option.Trim();
                if (IsMatch(value, "melody"))
                {
                    item.Melody = true;
                }
                else if (IsMatch(value, "celp"))
                {
                    item.CELP = true;
                }
                else if (IsMatch(value, "Record"))
                {
                    item.Record = true;
                }
                else if (IsMatch(value, "AnimalTalk"))
                {
                    item.AnimalTalk = true;
                }
                else if (IsMatch(value, "RT_Play"))
                {
                    item.RealTimePlay = true;
                }
                else if (IsMatch(value, "Action"))
                {
                    item.Action = true;
                }
                else if (IsMatch(value, "VT_Train"))
                {
                    item.VoiceTag_Train = true;
                }
                else if (IsMatch(value, "WaveID"))
                {
                    item.WaveID = true;
                }
                else if (IsMatch(value, "SoundLoc"))
                {
                    item.SoundLocalization = true;
                }
                else if (IsMatch(value, "PitchDetect"))
                {
                    item.Pitch_Detection = true;
                }
                else if (!Subband(value, item) &&
                         !SBC2(value, item) &&
                         !ADM(value, item) &&
                         !ADPCM(value, item) &&
                         !PCM(value, item))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Records a Subband spelling on item, or returns false without touching item so the next
        /// codec helper can try the part.
        /// </summary>
        private bool Subband(string value, AudioOptionItem item)
        {
            if (IsMatch(value, "Subband"))
            {
                // The bare name counts as one.
                item.Subband = 1;
                return true;
            }

            if (IsMatch(value, "Subband_QIO"))
            {
                item.SBC_QIO = true;
                return true;
            }

            if (IsMatch(value, "Subband_SFX"))
            {
                item.SBC_SFX = true;
                return true;
            }

            // The suffix form takes a count after 'x', case-insensitively: 'subbandx2' stores 2,
            // while 'subbandx3' or 'subbandx0' fails the 1 to 2 range and returns false. Digits
            // too large for an int make TryParse fail the same way.
            var match = Regex.Match(value, @"^subbandx([0-9]+)$", RegexOptions.IgnoreCase);

            int DR;

            if (match.Success &&
                int.TryParse(match.Groups[1].Value, out DR) &&
                DR > 0 &&
                DR <= 2)
            {
                item.Subband = DR;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same scheme as Subband: bare SBC2 stores 1, SBC2_QIO only sets its flag, and
        /// 'SBC2x&lt;n&gt;' stores n for n from 1 to 2.
        /// </summary>
        private bool SBC2(string value, AudioOptionItem item)
        {
            if (IsMatch(value, "SBC2"))
            {
                item.SBC2 = 1;
                return true;
            }

            if (IsMatch(value, "SBC2_QIO"))
            {
                item.SBC2_QIO = true;
                return true;
            }
            var match = Regex.Match(value, @"^SBC2x([0-9]+)$", RegexOptions.IgnoreCase);


            int DR;

            if (match.Success &&
                int.TryParse(match.Groups[1].Value, out DR) &&
                DR > 0 &&
                DR <= 2)
            {
                item.SBC2 = DR;
                return true;
            }

            return false;
        }

        /// <summary>
        /// ADM allows a larger count than the sub-band codecs: 'ADMx&lt;n&gt;' is accepted for n
        /// from 1 to 8, so 'ADMx8' stores 8 and 'ADMx9' returns false.
        /// </summary>
        private bool ADM(string value, AudioOptionItem item)
        {
            if (IsMatch(value, "ADM"))
            {
                item.ADM = 1;
                return true;
            }

            if (IsMatch(value, "ADM_QIO"))
            {
                item.ADM_QIO = true;
                return true;
            }

            if (IsMatch(value, "ADM_SFX"))
            {
                item.ADM_SFX = true;
                return true;
            }
            var match = Regex.Match(value, @"^ADMx([0-9]+)$", RegexOptions.IgnoreCase);

            int DR;

            if (match.Success &&
                int.TryParse(match.Groups[1].Value, out DR) &&
                DR > 0 &&
                DR <= 8)
            {
                item.ADM = DR;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Like ADM, 'ADPCMx&lt;n&gt;' accepts n from 1 to 8. The bare name stores 1, and the _QIO
        /// and _SFX spellings only set flags.
        /// </summary>
        private bool ADPCM(string value, AudioOptionItem item)
        {
            if (IsMatch(value, "ADPCM"))
            {
                item.ADPCM = 1;
                return true;
            }

            if (IsMatch(value, "ADPCM_QIO"))
            {
                item.ADPCM_QIO = true;
                return true;
            }

            if (IsMatch(value, "ADPCM_SFX"))
            {
                item.ADPCM_SFX = true;
                return true;
            }

            var match = Regex.Match(value, @"^ADPCMx([0-9]+)$", RegexOptions.IgnoreCase);


            int DR;

            if (match.Success &&
                int.TryParse(match.Groups[1].Value, out DR) &&
                DR > 0 &&
                DR <= 8)
            {
                item.ADPCM = DR;
                return true;
            }

            return false;
        }

        /// <summary>
        /// PCM has no QIO spelling, and 'PCMx&lt;n&gt;' accepts n from 1 to 3, so 'PCMx3' stores 3
        /// and 'PCMx4' returns false.
        /// </summary>
        private bool PCM(string value, AudioOptionItem item)
        {
            if (IsMatch(value, "PCM"))
            {
                item.PCM = 1;
                return true;
            }

            if (IsMatch(value, "PCM_SFX"))
            {
                item.PCM_SFX = true;
                return true;
            }

            var match = Regex.Match(value, @"^PCMx([0-9]+)$", RegexOptions.IgnoreCase);

            int DR;

            if (match.Success &&
                int.TryParse(match.Groups[1].Value, out DR) &&
                DR > 0 &&
                DR <= 3)
            {
                item.PCM = DR;
                return true;
            }

            return false;
        }
    }
}
