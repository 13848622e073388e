/*
 * Upgrades metadata from version 1.2 to 1.3 by rewriting the amplitude envelope of every
 * instrument sub-patch and every percussion patch. For each patch it makes the loop end zero-based
 * and sets the wave mode from the old envelope mode. It then removes the old points up to the loop
 * start, adds zero points for the release range and a 100% point at the loop start, and sorts the
 * points by time. Finally it splits them into attack-decay, sustain and release sections, records
 * their index ranges and sets the synthesized wave length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Audio.Midi;

namespace Quaneno.Audio.Idb2.UpgradeUtility
{
    internal class UpgradeFrom12To13 : UpgradeAssistance
    {
        public UpgradeFrom12To13(Version upgraderVersion):base(upgraderVersion)
        {
        }

        protected override void UpgradeDetail()
        {
            MetaData.Instruments.ForEach(i =>
                {
                    i.SubPatches.ForEach(subPatch =>
                        {
                            // Each patch is changed through its members; AdjustEnvelopeMethod
                            // never assigns the parameter itself.
                            var temp = (PatchBase)subPatch;
                            AdjustEnvelopeMethod(ref temp);
                        });
                });
            MetaData.Percussions.ForEach(percussion =>
                {
                    var temp = (PatchBase)percussion;
                    AdjustEnvelopeMethod(ref temp);
                });
        }

        private static void AdjustEnvelopeMethod(ref PatchBase subPatch)
        {
            #region 老idb1算法：根据设定的包络方式和设总采样点位置计算ADSR参数，效果是时间戳到了循环位置之后就没有了。

            subPatch.LoopEnd -= 1;//循环点从0开始，IDB1是从1开始,在此修改
            // A patch with no envelope gets a flat 100% envelope from time 0 to 4000.
            if (subPatch.SynthesizedAmplitudePoints.Count == 0)
            {
                subPatch.SynthesizedAmplitudePoints.Add(new AmplitudeNode(0, 100, AmplitudeNodeType.Line));
                subPatch.SynthesizedAmplitudePoints.Add(new AmplitudeNode(4000, 100, AmplitudeNodeType.Line));
            }
            bool hasRelease = false;
            // Modes not listed here leave UsedWaveMode unchanged and hasRelease false; HeadOnly
            // also drops the last envelope point.
            switch (subPatch.Mode)
            {
                case EnvelopeMode.HeadOnly:
                    subPatch.UsedWaveMode = PatchBase.SourceWaveMode.HeadOnly;
                    subPatch.SynthesizedAmplitudePoints.RemoveAt(subPatch.SynthesizedAmplitudePoints.Count - 1);
                    break;
                case EnvelopeMode.ADSR:
                    subPatch.UsedWaveMode = PatchBase.SourceWaveMode.HeadTail;
                    hasRelease = true;
                    break;
                case EnvelopeMode.ADR:
                    subPatch.UsedWaveMode = PatchBase.SourceWaveMode.HeadTail;
                    hasRelease = false;
                    break;
                case EnvelopeMode.TailShort:
                    subPatch.UsedWaveMode = PatchBase.SourceWaveMode.Tail;
                    hasRelease = false;
                    break;
                case EnvelopeMode.Tail:
                    subPatch.UsedWaveMode = PatchBase.SourceWaveMode.Tail;
                    hasRelease = true;
                    break;
            }

            // Without a loop, the time at the end of the source file is used instead of a loop
            // start.
            var loopStartTime = MidiEventHelper.SampleToTime((subPatch.HasLoop ? subPatch.LoopStart : subPatch.SourceFile.Length),
                subPatch.SourceFile.SampleRate);
            // Collected before any node is added: every old point after time 0 and up to the loop
            // start is removed below, while a point at time 0 survives.
            var targetItems = subPatch.SynthesizedAmplitudePoints.Where(node => node.Time > 0 && node.Time <= loopStartTime).ToList();
            // Zero-level nodes at both release ends are added only when the envelope finishes
            // before the release starts.
            if (subPatch.ReleaseRange != null && subPatch.SynthesizedAmplitudePoints.Last().Time < subPatch.ReleaseRange.StartTime)
            {
                subPatch.SynthesizedAmplitudePoints.Add(new AmplitudeNode(subPatch.ReleaseRange.StartTime, 0, AmplitudeNodeType.Line));
                subPatch.SynthesizedAmplitudePoints.Add(new AmplitudeNode(subPatch.ReleaseRange.EndTime, 0, AmplitudeNodeType.Line));
            }
            double temp1 = -1;
            // For each pair of neighbouring nodes with equal time, the later one is queued for
            // removal, as is every node past the release end.
            foreach (var v in subPatch.SynthesizedAmplitudePoints)
            {
                if (temp1 == v.Time)
                    targetItems.Add(v);
                temp1 = v.Time;
            }
            foreach (var v in subPatch.SynthesizedAmplitudePoints)
            {
                if (subPatch.ReleaseRange != null && v.Time > subPatch.ReleaseRange.EndTime) targetItems.Add(v);
            }
            foreach (var item in targetItems)
            {
                subPatch.SynthesizedAmplitudePoints.Remove(item);
            }
            // The first remaining node is forced to 100%, which needs at least one node to survive
            // the removals.
            subPatch.SynthesizedAmplitudePoints.First().Percentage = 100;
            subPatch.SynthesizedAmplitudePoints.Add(new AmplitudeNode(loopStartTime, 100, AmplitudeNodeType.Line));//将循环点作为一个特殊的包络点添加在包络集合的末尾（des文件版本过低时需添加）
            subPatch.SynthesizedAmplitudePoints.Sort((x, y) => x.Time.CompareTo(y.Time)); //Sort要在循环内最后一个包络点添加完成之后进行，不容易出现bug。
            //adSectionNumber代表AD段有多少个包络点，envelopeSectionNumber代表S段有多少个包络点，releaseSectionNumber代表R段有多少个包络点
            int adSectionNumber = 0, envelopeSectionNumber = 0, releaseSectionNumber = 0;
            // HeadOnly returns here with one section covering all nodes, so it skips
            // SynthesizedWavTime and the final sort.
            if (subPatch.Mode == EnvelopeMode.HeadOnly)
            {
                subPatch.ADSectionRange = new Range(0, subPatch.SynthesizedAmplitudePoints.Count - 1);
                return;
            }
            else
            {
                //将包络分段
                if (subPatch.ReleaseRange != null)
                {
                    // Rounded times decide each section: before the release start is attack-decay,
                    // exactly at it is sustain when hasRelease, and inside the release range is
                    // release, shifted by 20 when hasRelease. Take release 500 to 700 with
                    // hasRelease and node times 0, 300, 500 and 700. Then 0 and 300 are
                    // attack-decay, 500 is both sustain at 500 and release at 520, 700 becomes
                    // release at 720, and one more release node is added at 720.
                    var amplitudePoints = new List<AmplitudeNode>();
                    foreach (var node in subPatch.SynthesizedAmplitudePoints)
                    {
                        if (Math.Round(node.Time, MidpointRounding.AwayFromZero) < Math.Round(subPatch.ReleaseRange.StartTime,
                                MidpointRounding.AwayFromZero))
                        {
                            adSectionNumber++;
                            amplitudePoints.Add(node);
                        }
                        if (Math.Round(node.Time, MidpointRounding.AwayFromZero) ==
                            Math.Round(subPatch.ReleaseRange.StartTime, MidpointRounding.AwayFromZero) && hasRelease)
                        {
                            envelopeSectionNumber++;
                            amplitudePoints.Add(new AmplitudeNode(node.Time, node.Percentage, AmplitudeNodeType.Line));
                        }
                        if (Math.Round(node.Time) >=
                            Math.Round(subPatch.ReleaseRange.StartTime, MidpointRounding.AwayFromZero)
                            && Math.Round(node.Time, MidpointRounding.AwayFromZero) <= Math.Round(subPatch.ReleaseRange.EndTime, MidpointRounding.AwayFromZero))
                        {
                            releaseSectionNumber++;
                            amplitudePoints.Add(hasRelease ? new AmplitudeNode(node.Time + 20, node.Percentage, AmplitudeNodeType.Line) : new AmplitudeNode(node.Time, node.Percentage, AmplitudeNodeType.Line));
                        }
                    }
                    if (hasRelease)
                    {
                        releaseSectionNumber++;
                        amplitudePoints.Add(new AmplitudeNode(subPatch.SynthesizedAmplitudePoints.Last().Time + 20, subPatch.SynthesizedAmplitudePoints.Last().Percentage, AmplitudeNodeType.Line));
                    }
                    subPatch.SynthesizedAmplitudePoints = amplitudePoints;
                    // Continuing the example, the counts 2, 1 and 3 give attack-decay (0,2),
                    // sustain (2,3) and release (3,5), matching the six nodes at indexes 0 to 5;
                    // without hasRelease, release starts where attack-decay ends and there is no
                    // sustain section.
                    subPatch.ADSectionRange = new Range(0, adSectionNumber);
                    subPatch.SustainSectionRange = hasRelease ? new Range(subPatch.ADSectionRange.EndIndex, subPatch.ADSectionRange.EndIndex + envelopeSectionNumber) : null;
                    subPatch.ReleaseSectionRange = hasRelease ? new Range(subPatch.SustainSectionRange.EndIndex, subPatch.SustainSectionRange.EndIndex + releaseSectionNumber - 1) : new Range(subPatch.ADSectionRange.EndIndex, subPatch.ADSectionRange.EndIndex + releaseSectionNumber - 1);
                }
                else
                    subPatch.ADSectionRange = new Range(0, subPatch.SynthesizedAmplitudePoints.Count - 1);
            }
            // Wave length is the last node's time plus 200; in the example the last node is at
            // 720, giving 920.
            subPatch.SynthesizedWavTime = subPatch.SynthesizedAmplitudePoints.Last().Time + 200;
            subPatch.SynthesizedAmplitudePoints.Sort((x, y) => x.Time.CompareTo(y.Time));
            #endregion
        }
    }
}
