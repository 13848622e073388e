/*
 * Shared helpers for the action converters. Two switches map the model's rotate and flowing
 * sub-effect enums to firmware bytes. CalcFrequency turns Hz into a period in ms, and CalcSpeed
 * picks the speed level from 1 to 25 whose table entry, in ms per round, is nearest the requested
 * rate.
 */
using System;
using System.Linq;

namespace Quaneno.QFan.Converter.NX1.ConvertSteps.Converters.Actions {
    static class Utility {

        /// <summary>
        /// Each RotateEffect value maps to one firmware byte; a value with no case throws
        /// ArgumentException, as does an unmapped FlowingEffect below.
        /// </summary>
        public static byte ConvertFrom(RotateEffect effect) {
            switch (effect) {
                case RotateEffect.ROTATE_DISAPPEAR:
                    return Nx1FirmwareApi.RotateEffect_RotateDisappear;
                case RotateEffect.ROTATE_APPEAR:
                    return Nx1FirmwareApi.RotateEffect_RotateAppear;
                case RotateEffect.STATIC_DISAPPEAR:
                    return Nx1FirmwareApi.RotateEffect_StaticDisappear;
                case RotateEffect.STATIC_APPEAR:
                    return Nx1FirmwareApi.RotateEffect_StaticAppear;
                case RotateEffect.ROTATE:
                    return Nx1FirmwareApi.RotateEffect_Rotate;
                default:
                    throw new ArgumentException("new rotate effect?");
            }
        }
        public static byte ConvertFrom(FlowingEffect effect) {
            switch (effect) {
                case FlowingEffect.STATIC_APPEARING_STATIC:
                    return Nx1FirmwareApi.FlowingEffect_StaticStatic;
                case FlowingEffect.ROTARY_APPEARING_STATIC:
                    return Nx1FirmwareApi.FlowingEffect_RotaryStatic;
                case FlowingEffect.STATIC_APPEARING_ROTARY:
                    return Nx1FirmwareApi.FlowingEffect_StaticRotary;
                case FlowingEffect.ROTARY_APPEARING_ROTARY:
                    return Nx1FirmwareApi.FlowingEffect_RotaryRotary;
                default:
                    throw new ArgumentException("new flowing effect?");
            }
        }

        /// <summary>
        /// 依照規格文件「File Definition Rotation + Progressive Effect」。table 15
        /// 將閃爍頻率(Hz)換算為週期(ms)
        /// </summary>
        /// <param name="freq">閃爍頻率(Hz)</param>
        public static int CalcFrequency(float freq) {
            // Takes the reciprocal in float, divides by 0.001 to get ms, and truncates toward
            // zero; for example, 3 Hz gives 333.
            return (int)((1f / freq) / 0.001);//Hz => ms
        }

        /// <summary>
        /// 依照規格文件，以速度對照表找出最接近的速度等級(1~25)
        /// </summary>
        /// <param name="roundPerSecond">每秒轉數</param>
        public static int CalcSpeed(float roundPerSecond) {
            // This divides, so 20 rps gives 50, which lies between the table entries 55.55
            // (level 6) and 47.6 (level 7). 55.55 is nearer, so the result is level 6.
            var time = 1000 / roundPerSecond;
            // Milliseconds per round for levels 1 to 25, in descending order. The LINQ searches
            // below and the level found by IndexOf both rely on that order and on the entries
            // being distinct.
            float[] def = new float[]{
                333.33f,
                166.67f,
                111.11f, 
                83.33f,
                66.66f,
                55.55f, 
                47.6f,  
                41.6f,  
                37,     
                33.33f, 
                30.3f,  
                27.7f, 
                25.6f,  
                23.8f,  
                22.22f, 
                20.8f,  
                19.6f,  
                18.5f,  
                17.5f,  
                16.66f,  
                15.8f,   
                15.1f,   
                14.4f,   
                13.8f,   
                13.33f
            };
            
            // A period beyond either end of the table clamps to level 1 or level 25; 0 rps gives
            // an infinite period and so level 1.
            if (time > def[0])//be careful on the float point accuracy
                return 1;
            else if (time < def.Last())
                return def.Length;
            // bigger is the last entry at or above time, and smaller is the first entry at or
            // below it; the nearer one wins, and a tie goes to smaller. For 10 rps, time is 100:
            // 111.11 is 11.11 away and 83.33 is 16.67 away, so the result is level 3.
            var bigger = def.TakeWhile(t => t >= time).Last();
            var smaller = def.SkipWhile(t => t > time).First();
            float maxDiff = (time - smaller);
            float minDiff = (bigger - time);
            var matchValue = smaller;
            if (minDiff < maxDiff)
                matchValue = bigger;
            return Array.IndexOf<float>(def, matchValue) + 1;
        }
    }
}
