/*
 * Turns a PWM duration in milliseconds into a count of steps at four fixed periods, choosing among
 * four divisors the one that leaves the smallest remainder, then renders that split as a data list
 * and a code label. Create sets the duration and runs Calc, which fills ext and resultAllocation
 * for the other members to read. Equality and hashing treat all durations up to 16 alike, so such
 * entries share a CodeLabel when their Extension matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Quaneno.QCode.Compiler.NY9T
{
    class PWMOutRegisterEntry
    {
        private int timeInMs;
        private List<int> resultAllocation;

        public static PWMOutRegisterEntry Create(int timeInMs)
        {
            PWMOutRegisterEntry val = new PWMOutRegisterEntry();
            // Non-positive durations become 0x10, which is 16, the bound at or below which Equals
            // and GetHashCode stop telling durations apart.
            if (timeInMs <= 0)
            {
                val.timeInMs = 0x10;
            }
            else
            {
                val.timeInMs = timeInMs;
            }
            val.Calc();
            return val;
        }

        /// <summary>
        /// Stays -1 until Calc runs; after that it holds the chosen divisor, 8, 4, 2 or 1.
        /// </summary>
        int ext = -1;
        private PWMOutRegisterEntry() { }
        public int Extension { get { return ext; } }

        public void Calc()
        {
            int[] baseList = new int[]
            {
                8,4,2,1
            };
            // 250Hz = 4ms , 62.5Hz = 16ms , 15.625Hz = 64ms , 7.8125 = 128ms

            int[] baseCountList = new int[]
            {
                4,16,64,128
            };
            // 設定可能の解像度
            Dictionary<int, double /* error */> restList = new Dictionary<int, double>();

            // resulst
            Dictionary<int, List<int>> resultingMap = new Dictionary<int, List<int>>();


            // For each divisor, timeInMs / bi is split greedily into whole steps of 250, 62.5,
            // 15.625 and 7.8125, largest first; the remainder is that divisor's error. For 16:
            // bi=2 gives 8, one step of 7.8125, error 0.1875, beating bi=1 (0.375), bi=4 (4) and
            // bi=8 (2).
            foreach (int bi in baseList)
            {
                double currentResidue = (double)timeInMs / (double)bi;
                List<int> result = new List<int>();
                foreach (int bj in baseCountList)
                {
                    float period = 1000.0f / bj;
                    if (currentResidue < period)
                    {
                        result.Add(0);
                    }
                    else
                    {
                        int count = (int)Math.Floor(currentResidue / period);
                        result.Add(count);
                        currentResidue -= (count * period);
                    }
                }
                restList[bi] = currentResidue;
                resultingMap[bi] = result;
            }

            var minErr = restList.Values.Min();
            int minTotalCount = int.MaxValue;

            // Among divisors tied on the smallest error, the one needing the fewest total steps
            // wins; with equal totals the first one enumerated is kept, because the test is
            // strict.
            foreach (var v in restList.Where(o => o.Value == minErr))
            {
                int timeBase = v.Key;
                int totalCount = resultingMap[timeBase].Sum();
                if (totalCount < minTotalCount)
                {
                    ext = timeBase;
                    resultAllocation = resultingMap[timeBase];
                    minTotalCount = totalCount;
                }
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is PWMOutRegisterEntry))
                return false;
            PWMOutRegisterEntry val = obj as PWMOutRegisterEntry;
            // Durations that differ still compare equal when both are 16 or less, leaving ext as
            // the only test; 5 and 10 both pick divisor 8, so they are equal.
            if (this.timeInMs != val.timeInMs)
                if (this.timeInMs > 16 || val.timeInMs > 16)
                    return false;
            if (this.ext != val.ext)
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            var H = Quaneno.HashCodeHelper.GetHashCode(timeInMs > 16 ? timeInMs : 16, ext);
            return H;
        }

        public string CodeLabel
        {
            get
            {
                int HashValue = this.GetHashCode();
                // The label uses the low 16 bits of the hash in hex, so equal entries get the same
                // label.
                return String.Format("{0}_XI_ENTRY_{1:X}", RenderFormat.PWM_PREFIX, (HashValue & 0xffff));
            }
        }

        public int GetValueDataLength(int pwmPinCount)
        {
            return resultAllocation.Sum() * pwmPinCount;
        }

        /// <summary>
        /// 生成されたデータ列
        /// </summary>
        /// <param name="pwmPinCount"></param>
        /// <returns></returns>
        public IEnumerable<int> ValueRawData(int pwmPinCount, int value)
        {
            List<int> result = new List<int>();

            for (int i = 0; i < resultAllocation.Count; i++)
            {
                int BUnit = -1;
                // Slot i is tagged with BUnit 3 - i, shifted above the converted value, and each
                // word repeats once per step and per pin.
                switch (i)
                {
                    case 0:
                        BUnit = 3;
                        break;
                    case 1:
                        BUnit = 2;
                        break;
                    case 2:
                        BUnit = 1;
                        break;
                    case 3:
                        BUnit = 0;
                        break;
                    default:
                        throw new Exception("unknown timebase");
                }

                for (int j = 0; j < resultAllocation[i]; j++)
                {
                    for (int k = 0; k < pwmPinCount; k++)
                    {
                        int Value = ((BUnit << 8) | Utility.convertPwmValue(value));
                        result.Add(Value);
                    }
                }
            }
            // A trailing 1 follows the steps, so the list is one longer than GetValueDataLength;
            // for 16 ms and two pins it holds two words and then the 1.
            result.Add(1);
            return result;
        }
    }
}
