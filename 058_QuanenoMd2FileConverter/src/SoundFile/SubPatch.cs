/*
 * Groups a sub-patch's ID, name and PatchData entries, and works out which entry plays the AD role
 * and which the SR role from their Mode. The two Has properties recompute the shared adidx and
 * sridx fields on every read. ADPatchInfo and SRPatchInfo call their Has property before indexing,
 * so the indices are current when used. GetSRPatchENVData expands the SR entry's envelope points
 * into a dense curve and resamples it to Step values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.Md2FileConverter.SoundFile
{
    public class SubPatch
    {
        public string ID { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        public List<NYWPatch> PatchDatas { get; set; } = new List<NYWPatch>();

        public PatchData SubPatchInfo { get; set; } = new PatchData();

        /// <summary>
        /// Indices into PatchDatas, -1 when there is none; only the Has properties write them.
        /// </summary>
        private int adidx = -1;
        private int sridx = -1;

        public  NYWPatch ADPatchInfo
        {
            get
            {
                if (HasADPatchData == false)
                {
                    return null;
                }
                return PatchDatas[adidx];
            }
        }

        public NYWPatch SRPatchInfo
        {
            get
            {
                if (HasSRPatchData == false)
                {
                    return null;
                }
                return PatchDatas[sridx];
            }
        }


        /// <summary>
        /// With two entries, AD is always present: entry 0 is SR if its Mode is 0 and AD otherwise,
        /// and entry 1 takes the other role whatever its own Mode. A single entry counts as AD only
        /// with Mode 1; any other mode records it as SR and returns false. An empty list leaves
        /// both indices at -1.
        /// </summary>
        public bool HasADPatchData
        {
            get
            {
                adidx = -1;
                sridx = -1;
                if (PatchDatas.Count == 2)
                {
                    if (PatchDatas[0].Info.Mode == 0)
                    {
                        adidx = 1;
                        sridx = 0;
                    }
                    else
                    {
                        adidx = 0;
                        sridx = 1;
                    }
                    return true;
                }
                else if (PatchDatas.Count != 0 && PatchDatas[0].Info.Mode == 1)
                {
                    adidx = 0;
                    return true;
                }
                else if (PatchDatas.Count != 0)
                {
                    sridx = 0;
                    return false;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Mirrors HasADPatchData with the roles swapped: a single entry counts as SR only with
        /// Mode 0, and otherwise is recorded as AD.
        /// </summary>
        public bool HasSRPatchData
        {
            get
            {
                adidx = -1;
                sridx = -1;
                if (PatchDatas.Count == 2)
                {
                    if (PatchDatas[0].Info.Mode == 0)
                    {
                        adidx = 1;
                        sridx = 0;
                    }
                    else
                    {
                        adidx = 0;
                        sridx = 1;
                    }
                    return true;
                }
                else if (PatchDatas.Count != 0 && PatchDatas[0].Info.Mode == 0)
                {
                    sridx = 0;
                    return true;
                }
                else if (PatchDatas.Count != 0)
                {
                    adidx = 0;
                    return false;
                }
                else
                {
                    return false;
                }
            }
        }

        public List<int> GetSRPatchENVData()
        {
            List<int> srENVInfo = new List<int>();

            if (HasSRPatchData)
            {
                var tempCoords = SRPatchInfo.Info.EnvList.Select(item => Tuple.Create((double)item.X, (double)item.Y)).ToList();

                // Each pair of neighbouring points defines a line y = resA * x + resB. The start y
                // is added, then y for every integer x strictly between the points, with resA * x
                // truncated before resB is added. Points (0,0) and (4,8) give a slope of 2 and add
                // 0, 2, 4, 6.
                for (int j = 1; j < tempCoords.Count; j++)
                {
                    var resA = (tempCoords[j].Item2 - tempCoords[j - 1].Item2) / (tempCoords[j].Item1 - tempCoords[j - 1].Item1);
                    var resB = tempCoords[j].Item2 - (resA * tempCoords[j].Item1);
                    var s_Item1 = (int)tempCoords[j - 1].Item1;
                    var e_Item1 = (int)tempCoords[j].Item1;
                    srENVInfo.Add((int)tempCoords[j - 1].Item2);
                    for (int i = s_Item1 + 1; i < e_Item1; i++)
                    {
                        srENVInfo.Add((int)((int)(resA * i) + resB));
                    }
                }
                // The last point's y is added once, cast to byte, so (0,0),(4,8) yields 0, 2, 4,
                // 6, 8.
                srENVInfo.Add((byte)tempCoords[tempCoords.Count - 1].Item2);

                // Resamples to Step values. xc is the whole number of source entries per slot and
                // rest is the fraction, which accumulates in x. Whenever x exceeds 1, the read
                // index moves one extra entry, clamped to the last entry.
                var rtnEnvPoint = new int[SRPatchInfo.Info.Step + 1];

                var len = srENVInfo.Count;
                var x = 0.0;
                var xc = len / SRPatchInfo.Info.Step;
                var rest = ((double)len / SRPatchInfo.Info.Step) - xc;
                int k = 0;
                int a = 0;

                // With the five values above and Step 2, xc is 2 and rest is 0.5. Slot 0 reads
                // index 0 and slot 1 reads index 2. For slot 2, x reaches 1.5, so the index steps
                // to 5, is clamped to 4 and reads 8.
                while (a < len && k < rtnEnvPoint.Length)
                {
                    x += rest;
                    if (x > 1)
                    {
                        x -= 1.0;
                        a++;
                        if (a >= len)
                        {
                            a--;
                        }
                    }
                    rtnEnvPoint[k] = srENVInfo[a];
                    k++;
                    a += xc;
                }
                // The last returned slot is forced to the curve's final value, so the example
                // returns 0 and 8; the extra slot at index Step is not copied.
                rtnEnvPoint[SRPatchInfo.Info.Step - 1] = srENVInfo[len - 1];

                srENVInfo = new List<int>();
                for (int i = 0; i < SRPatchInfo.Info.Step; i++)
                {
                    srENVInfo.Add(rtnEnvPoint[i]);
                }
            }

            return srENVInfo;
        }
    }
}
