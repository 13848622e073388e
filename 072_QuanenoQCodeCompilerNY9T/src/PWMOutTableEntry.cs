/*
 * Describes one PWM output step: a duration plus one duty index per pin, worked out as each pin is
 * added from a percentage or a level. Create sets the duration and chained Add calls append pins
 * in order. Calc then splits the duration into counts of four fixed time units under one of four
 * divisors. It writes one word per pin per unit, plus a trailing 1, into the data read through
 * RawData, and stores the chosen divisor for Extension. Calc must run after the last Add and
 * before RawData is enumerated. Equality, the hash and CodeLabel depend only on the pin indices
 * and the duration, with every duration of 16 ms or less counted as the same.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Quaneno.QCode.Compiler.NY9T {
    internal class PWMOutTableEntry {
        /// <summary>
        /// Step duration in milliseconds; Create replaces zero or negative input with 16.
        /// </summary>
        int timeInMs;
        /// <summary>
        /// Each Add call's type and raw value, in call order; only ToString reads it, so it also
        /// keeps pins whose type produces no index.
        /// </summary>
        List<Tuple<PWMOutValueType,int>> values = new List<Tuple<PWMOutValueType, int>>();
        /// <summary>
        /// One duty index per PERCENT or LEVEL pin, in call order; this list, not the raw values,
        /// drives Calc, Equals and GetHashCode.
        /// </summary>
        List<int> pwmIndexValues = new List<int>();
        /// <summary>
        /// Created by Calc and null until then, so enumerating RawData before Calc throws.
        /// </summary>
        List<int> rawData;
        /// <summary>
        /// Divisor chosen by Calc from 8, 4, 2 or 1; it stays 1, and ToString and Extension report
        /// 1, until Calc runs.
        /// </summary>
        int ext = 1;

        /// <summary>
        /// Keys are a percentage times 100, in steps of 40 from 0 to 10000; values fall as the key
        /// rises, from 255 at 0 down to 0 at 10000. Add rounds down to a step before looking a key
        /// up.
        /// </summary>
        static Dictionary<int, int> percent100ToIndex = new Dictionary<int, int>();

        /// <summary>
        /// Runs once before the class is first used, so every entry shares this one filled table.
        /// </summary>
        static PWMOutTableEntry() {
            //For PERCENTAGE
            percent100ToIndex.Add(000,255);
            percent100ToIndex.Add(40,253);
            percent100ToIndex.Add(80,253);
            percent100ToIndex.Add(120,252);
            percent100ToIndex.Add(160,251);

            percent100ToIndex.Add(200,250);
            percent100ToIndex.Add(240,249);
            percent100ToIndex.Add(280,248);
            percent100ToIndex.Add(320,247);

            percent100ToIndex.Add(360,246);
            percent100ToIndex.Add(400,245);
            percent100ToIndex.Add(440,244);
            percent100ToIndex.Add(480,243);

            percent100ToIndex.Add(520,242);
            percent100ToIndex.Add(560,241);
            percent100ToIndex.Add(600,240);
            percent100ToIndex.Add(640,239);
            percent100ToIndex.Add(680,238);
            percent100ToIndex.Add(720,237);
            percent100ToIndex.Add(760,236);

            percent100ToIndex.Add(800,235);
            percent100ToIndex.Add(840,234);
            percent100ToIndex.Add(880,233);
            percent100ToIndex.Add(920,232);

            percent100ToIndex.Add(960,231);
            percent100ToIndex.Add(1000,230);
            percent100ToIndex.Add(1040,229);
            percent100ToIndex.Add(1080,228);

            percent100ToIndex.Add(1120,227);
            percent100ToIndex.Add(1160,226);
            percent100ToIndex.Add(1200,225);
            percent100ToIndex.Add(1240,224);

            percent100ToIndex.Add(1280,223);
            percent100ToIndex.Add(1320,222);
            percent100ToIndex.Add(1360,221);

            percent100ToIndex.Add(1400,220);
            percent100ToIndex.Add(1440,219);
            percent100ToIndex.Add(1480,218);
            percent100ToIndex.Add(1520,217);

            percent100ToIndex.Add(1560,216);
            percent100ToIndex.Add(1600,215);
            percent100ToIndex.Add(1640,214);
            percent100ToIndex.Add(1680,213);

            percent100ToIndex.Add(1720,212);
            percent100ToIndex.Add(1760,211);
            percent100ToIndex.Add(1800,210);

            percent100ToIndex.Add(1840,209);
            percent100ToIndex.Add(1880,208);
            percent100ToIndex.Add(1920,207);
            percent100ToIndex.Add(1960,206);

            percent100ToIndex.Add(2000,205);
            percent100ToIndex.Add(2040,204);
            percent100ToIndex.Add(2080,203);
            percent100ToIndex.Add(2120,202);

            percent100ToIndex.Add(2160,201);
            percent100ToIndex.Add(2200,200);
            percent100ToIndex.Add(2240,199);
            percent100ToIndex.Add(2280,198);

            percent100ToIndex.Add(2320,197);
            percent100ToIndex.Add(2360,196);
            percent100ToIndex.Add(2400,195);
            percent100ToIndex.Add(2440,194);

            percent100ToIndex.Add(2480,193);
            percent100ToIndex.Add(2520,192);
            percent100ToIndex.Add(2560,191);
            percent100ToIndex.Add(2600,190);

            percent100ToIndex.Add(2640,189);
            percent100ToIndex.Add(2680,188);
            percent100ToIndex.Add(2720,187);
            percent100ToIndex.Add(2760,186);

            percent100ToIndex.Add(2800,185);
            percent100ToIndex.Add(2840,184);
            percent100ToIndex.Add(2880,183);
            percent100ToIndex.Add(2920,182);

            percent100ToIndex.Add(2960,181);
            percent100ToIndex.Add(3000,180);
            percent100ToIndex.Add(3040,179);
            percent100ToIndex.Add(3080,178);

            percent100ToIndex.Add(3120,177);
            percent100ToIndex.Add(3160,176);
            percent100ToIndex.Add(3200,175);
            percent100ToIndex.Add(3240,174);

            percent100ToIndex.Add(3280,173);
            percent100ToIndex.Add(3320,172);
            percent100ToIndex.Add(3360,171);
            percent100ToIndex.Add(3400,170);

            percent100ToIndex.Add(3440,169);
            percent100ToIndex.Add(3480,168);
            percent100ToIndex.Add(3520,167);
            percent100ToIndex.Add(3560,166);

            percent100ToIndex.Add(3600,165);
            percent100ToIndex.Add(3640,164);
            percent100ToIndex.Add(3680,163);
            percent100ToIndex.Add(3720,162);

            percent100ToIndex.Add(3760,161);
            percent100ToIndex.Add(3800,160);
            percent100ToIndex.Add(3840,159);
            percent100ToIndex.Add(3880,158);

            percent100ToIndex.Add(3920,157);
            percent100ToIndex.Add(3960,156);
            percent100ToIndex.Add(4000,155);
            percent100ToIndex.Add(4040,154);

            percent100ToIndex.Add(4080,153);
            percent100ToIndex.Add(4120,152);
            percent100ToIndex.Add(4160,151);
            percent100ToIndex.Add(4200,150);

            percent100ToIndex.Add(4240,149);
            percent100ToIndex.Add(4280,148);
            percent100ToIndex.Add(4320,147);
            percent100ToIndex.Add(4360,146);

            percent100ToIndex.Add(4400,145);
            percent100ToIndex.Add(4440,144);
            percent100ToIndex.Add(4480,143);
            percent100ToIndex.Add(4520,142);

            percent100ToIndex.Add(4560,141);
            percent100ToIndex.Add(4600,140);
            percent100ToIndex.Add(4640,139);
            percent100ToIndex.Add(4680,138);

            percent100ToIndex.Add(4720,137);
            percent100ToIndex.Add(4760,136);
            percent100ToIndex.Add(4800,135);
            percent100ToIndex.Add(4840,134);

            percent100ToIndex.Add(4880,133);
            percent100ToIndex.Add(4920,132);
            percent100ToIndex.Add(4960,131);
            percent100ToIndex.Add(5000,130);

            percent100ToIndex.Add(5040,129);
            percent100ToIndex.Add(5080,128);
            percent100ToIndex.Add(5120,127);
            percent100ToIndex.Add(5160,126);

            percent100ToIndex.Add(5200,125);
            percent100ToIndex.Add(5240,124);
            percent100ToIndex.Add(5280,123);
            percent100ToIndex.Add(5320,122);

            percent100ToIndex.Add(5360,121);
            percent100ToIndex.Add(5400,120);
            percent100ToIndex.Add(5440,119);
            percent100ToIndex.Add(5480,118);

            percent100ToIndex.Add(5520,117);
            percent100ToIndex.Add(5560,116);
            percent100ToIndex.Add(5600,115);
            percent100ToIndex.Add(5640,114);

            percent100ToIndex.Add(5680,113);
            percent100ToIndex.Add(5720,112);
            percent100ToIndex.Add(5760,111);
            percent100ToIndex.Add(5800,110);

            percent100ToIndex.Add(5840,109);
            percent100ToIndex.Add(5880,108);
            percent100ToIndex.Add(5920,107);
            percent100ToIndex.Add(5960,106);

            percent100ToIndex.Add(6000,105);
            percent100ToIndex.Add(6040,104);
            percent100ToIndex.Add(6080,103);
            percent100ToIndex.Add(6120,102);

            percent100ToIndex.Add(6160,101);
            percent100ToIndex.Add(6200,100);
            percent100ToIndex.Add(6240,99);
            percent100ToIndex.Add(6280,98);

            percent100ToIndex.Add(6320,97);
            percent100ToIndex.Add(6360,96);
            percent100ToIndex.Add(6400,95);
            percent100ToIndex.Add(6440,94);

            percent100ToIndex.Add(6480,93);
            percent100ToIndex.Add(6520,92);
            percent100ToIndex.Add(6560,91);
            percent100ToIndex.Add(6600,90);

            percent100ToIndex.Add(6640,89);
            percent100ToIndex.Add(6680,88);
            percent100ToIndex.Add(6720,87);
            percent100ToIndex.Add(6760,86);

            percent100ToIndex.Add(6800,85);
            percent100ToIndex.Add(6840,84);
            percent100ToIndex.Add(6880,83);
            percent100ToIndex.Add(6920,82);

            percent100ToIndex.Add(6960,81);
            percent100ToIndex.Add(7000,80);
            percent100ToIndex.Add(7040,79);
            percent100ToIndex.Add(7080,78);

            percent100ToIndex.Add(7120,77);
            percent100ToIndex.Add(7160,76);
            percent100ToIndex.Add(7200,75);
            percent100ToIndex.Add(7240,74);

            percent100ToIndex.Add(7280,73);
            percent100ToIndex.Add(7320,72);
            percent100ToIndex.Add(7360,71);
            percent100ToIndex.Add(7400,70);

            percent100ToIndex.Add(7440,69);
            percent100ToIndex.Add(7480,68);
            percent100ToIndex.Add(7520,67);
            percent100ToIndex.Add(7560,66);

            percent100ToIndex.Add(7600,65);
            percent100ToIndex.Add(7640,64);
            percent100ToIndex.Add(7680,63);
            percent100ToIndex.Add(7720,62);

            percent100ToIndex.Add(7760,61);
            percent100ToIndex.Add(7800,60);
            percent100ToIndex.Add(7840,59);
            percent100ToIndex.Add(7880,58);

            percent100ToIndex.Add(7920,57);
            percent100ToIndex.Add(7960,56);
            percent100ToIndex.Add(8000,55);
            percent100ToIndex.Add(8040,54);

            percent100ToIndex.Add(8080,53);
            percent100ToIndex.Add(8120,52);
            percent100ToIndex.Add(8160,51);
            percent100ToIndex.Add(8200,50);

            percent100ToIndex.Add(8240,49);
            percent100ToIndex.Add(8280,48);
            percent100ToIndex.Add(8320,47);
            percent100ToIndex.Add(8360,46);

            percent100ToIndex.Add(8400,45);
            percent100ToIndex.Add(8440,44);
            percent100ToIndex.Add(8480,43);
            percent100ToIndex.Add(8520,42);

            percent100ToIndex.Add(8560,41);
            percent100ToIndex.Add(8600,40);
            percent100ToIndex.Add(8640,39);
            percent100ToIndex.Add(8680,38);

            percent100ToIndex.Add(8720,37);
            percent100ToIndex.Add(8760,36);
            percent100ToIndex.Add(8800,35);
            percent100ToIndex.Add(8840,34);

            percent100ToIndex.Add(8880,33);
            percent100ToIndex.Add(8920,32);
            percent100ToIndex.Add(8960,31);
            percent100ToIndex.Add(9000,30);

            percent100ToIndex.Add(9040,29);
            percent100ToIndex.Add(9080,28);
            percent100ToIndex.Add(9120,27);
            percent100ToIndex.Add(9160,26);

            percent100ToIndex.Add(9200,25);
            percent100ToIndex.Add(9240,24);
            percent100ToIndex.Add(9280,23);
            percent100ToIndex.Add(9320,22);

            percent100ToIndex.Add(9360,21);
            percent100ToIndex.Add(9400,20);
            percent100ToIndex.Add(9440,19);
            percent100ToIndex.Add(9480,18);

            percent100ToIndex.Add(9520,17);
            percent100ToIndex.Add(9560,16);
            percent100ToIndex.Add(9600,15);
            percent100ToIndex.Add(9640,14);

            percent100ToIndex.Add(9680,13);
            percent100ToIndex.Add(9720,12);
            percent100ToIndex.Add(9760,11);
            percent100ToIndex.Add(9800,10);

            percent100ToIndex.Add(9840,8);
            percent100ToIndex.Add(9880,6);
            percent100ToIndex.Add(9920,4);
            percent100ToIndex.Add(9960,2);

            percent100ToIndex.Add(10000,0);
        }

        /// <summary>
        /// The constructor is private, so entries are made only here; a duration of 0 or less
        /// becomes 16 ms, which Equals and GetHashCode treat like any other duration up to 16.
        /// </summary>
        public static PWMOutTableEntry Create(int TimeInMs) {
            PWMOutTableEntry entry = new PWMOutTableEntry();
            if (TimeInMs <=0) {
                entry.timeInMs = 16;
            } else {
                entry.timeInMs = TimeInMs;
            }
            return entry;
        }

        private PWMOutTableEntry() {
        }

        /// <summary>
        /// Appends one pin and returns this so calls can be chained; a type other than PERCENT or
        /// LEVEL is recorded for ToString but adds no index, so it does not shift later pins in the
        /// raw data.
        /// </summary>
        public PWMOutTableEntry Add(PWMOutValueType type, int value) {
            values.Add(new Tuple<PWMOutValueType, int>(type, value));

            if (type == PWMOutValueType.PERCENT) {
                // Rounds the percentage down to a multiple of 0.4 %, held as percent times 100:
                // for 37, 3700 / 40 = 92.5, floor 92, times 40 = 3680, which maps to 163; for 50
                // the key is 5000 and the index 130.
                var tmp0 = value * 100 / 40f;
                var tmp = Math.Floor(tmp0) * 40;
                int index = -1;

                // A percentage below 0 or above 100 gives a key outside the table, for example 101
                // gives 10080 and -1 gives -120. The index then stays -1 and is still added as a
                // pin.
                if (percent100ToIndex.ContainsKey((int) tmp)) {
                    index = percent100ToIndex[(int) tmp];
                } 

                if (index == 1) index = 2;
                pwmIndexValues.Add(index);
            } else if (type == PWMOutValueType.LEVEL) {
                // Levels map inversely, 0 to 255 and 255 to 0, with 254 handled as 253 so it gives
                // 2 rather than 1, as in the percent branch. Level 125 gives 130, the same index
                // as 50 %, so such pins compare equal.
                int index = 255 - (value == 254 ? 253 : value);
                pwmIndexValues.Add(index);
            }

            return this;
        }

        public int Extension { get { return ext; } } 
        /// <summary>
        /// Streams the words Calc built; the null check happens only when enumeration starts, and
        /// pins added after Calc do not appear until Calc runs again.
        /// </summary>
        public IEnumerable<int> RawData { get {
            foreach (var data in rawData) {
                yield return data;
            }
        } }

        /// <summary>
        /// Formats the low 16 bits of GetHashCode in uppercase hex: a hash of 0x1234ABCD gives the
        /// prefix followed by ENTRY_ABCD. Equal entries therefore share a label, and adding a pin
        /// changes it.
        /// </summary>
        public string CodeLabel { get {
            var hashcode = GetHashCode();
            return String.Format("{0}ENTRY_{1:X}", RenderFormat.PWM_PREFIX, hashcode & 0xFFFF);
        } }

        /// <summary>
        /// Shows the raw values as given, with % after percentages; a pin of another type leaves an
        /// empty slot between commas.
        /// </summary>
        public override string ToString() {
            StringBuilder sb = new StringBuilder(String.Format("PWMOut table: Time={0}ms, Pins=[", timeInMs));
            for (int i = 0 ; i < values.Count; i++) {
                if (values[i].Item1 == PWMOutValueType.LEVEL) {
                    sb.Append(values[i].Item2);
                }  else if (values[i].Item1 == PWMOutValueType.PERCENT) {
                    sb.Append(values[i].Item2.ToString()+"%");
                }

                if (i < values.Count - 1) sb.Append(",");
            }
            sb.Append("], Extension=" + ext.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Tries every divisor, fills the divided duration greedily with units from longest to
        /// shortest, and keeps the divisor with the smallest leftover. Ties go to the fewest units,
        /// then to the earlier divisor in 8, 4, 2, 1 order.
        /// </summary>
        public void Calc() {
            rawData = new List<int>();
            List<int> results = null;
            int[] exts = new int[] {8, 4, 2, 1};
            // Units per second; 1000 divided by each gives unit lengths of 250, 62.5, 15.625 and
            // 7.8125 ms, tried from longest to shortest.
            int[] values = new int[] { 4, 16, 64, 128 };
            Dictionary<int,double> errors = new Dictionary<int, double>();
            Dictionary<int,List<int>> times = new Dictionary<int, List<int>>();
            
            foreach (var ext in exts) {
                // Each unit takes as many whole copies as fit and passes the rest to the next
                // shorter unit; what is left after the shortest unit is that divisor's error.
                var restOfTime = (double) timeInMs / ext;
                List<int> data = new List<int>();

                foreach (var value in values) {
                    var unit = 1000f / (value);
                    if (restOfTime < unit) {
                        data.Add(0);
                    } else {
                        var sat = (int) Math.Floor(restOfTime / unit);
                        data.Add(sat);
                        restOfTime -= sat * unit;
                    }
                }

                errors[ext] = restOfTime;
                times[ext] = data;
            }

            // For 16 ms, divisors 8 and 4 fit no unit and leave 2 and 4; divisor 2 fits one 7.8125
            // unit, leaving 0.1875; divisor 1 fits one 15.625 unit, leaving 0.375. Divisor 2 wins
            // with counts [0,0,0,1].
            var minErr = errors.Values.Min();
            int minTics = int.MaxValue;

            // Only divisors that reach the minimum error exactly compete. For 1000 ms every
            // divisor leaves 0 and the counts sum to 2, 1, 2 and 4, so divisor 4 wins with a
            // single 250 ms unit. For 1 ms no unit fits and divisor 8 wins with error 0.125.
            foreach (var item in errors.Where(o => o.Value == minErr)) {
                int tmpExt = item.Key;
                int nums = times[tmpExt].Sum();

                if (nums < minTics) {
                    ext = tmpExt;
                    results = times[tmpExt];
                    minTics = nums;
                }
            }

            // For each unit from longest to shortest, writes one block per counted copy, each
            // block holding one word per pin in Add order; results always has four entries, one
            // per unit.
            for (int i = 0 ; i < results.Count ; i++) {
                int a = -1;

                switch (i) {
                    case 0:
                        a = 3;
                        break;
                    case 1:
                        a = 2;
                        break;
                    case 2:
                        a = 1;
                        break;
                    case 3:
                        a = 0;
                        break;
                    default:
                        throw new Exception("unknown timebase");
                }
                
                for (int j = 0 ; j < results[i] ; j++) {
                    foreach (var index in pwmIndexValues) {
                        // The unit code, 3 for 250 ms down to 0 for 7.8125 ms, sits above the low
                        // 8 bits that hold the index: code 3 with index 130 gives 3 << 8 | 130 =
                        // 898.
                        int tmpRawData = (a << 8) | index;
                        rawData.Add(tmpRawData);
                    }
                }

            }

            // Appended after every block, so a duration that fits no unit, such as 1 ms, still
            // yields the one-word list [1].
            rawData.Add(1);
        }

        /// <summary>
        /// Two entries match when their index lists are equal in order and their durations are
        /// equal or both 16 ms or less. Raw values and other pin types are ignored, so 50 % and
        /// level 125 match, and a null argument returns false.
        /// </summary>
        public override bool Equals(object obj) {
            if (!(obj is PWMOutTableEntry)) {
                return false;
            }

            PWMOutTableEntry te = obj as PWMOutTableEntry;
            

            if (timeInMs != te.timeInMs) {
                if (timeInMs > 16 || te.timeInMs > 16) {
                    return false;
                }
            }

            // The lengths are compared first so that the loop below can index both lists safely.
            if (pwmIndexValues.Count != te.pwmIndexValues.Count) {
                return false;
            }

            for (int i = 0 ; i < pwmIndexValues.Count; i++) {
                if (pwmIndexValues[i] != te.pwmIndexValues[i]) return false;
            }

            return true;
        }

        /// <summary>
        /// Combines the duty indices in order with the duration, counting any duration of 16 ms or
        /// less as 16 ms.
        /// </summary>
        public override int GetHashCode() {
            // Each index is boxed into an object array for the helper. Because Equals treats all
            // durations up to 16 ms alike, the hash folds them to 16, or equal entries would get
            // different hashes and different CodeLabel values.
            int pwmHash = Quaneno.HashCodeHelper.GetHashCode(Array.ConvertAll(pwmIndexValues.ToArray(), x => (object) x));
            return Quaneno.HashCodeHelper.GetHashCode(pwmHash,  timeInMs <= 16 ? 16 : timeInMs);
        }
    }
}
