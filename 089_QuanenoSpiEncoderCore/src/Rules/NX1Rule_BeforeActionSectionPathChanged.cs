/*
 * Validates the candidate path Value for the action source Source. When the file exists, it is
 * read with EncodeFactory.Read and checked against other sources with IsDuplicatedFile, which is
 * given both the old value ExValue and the new Value. A clash is rejected with E0000. When
 * ChangeActionSectionAction is null, each non-empty label used by this source's sections must also
 * match a channel label in the new file, or E0012 is raised. Any failure surfaces as a new
 * Exception carrying only the message.
 */
using Quaneno.Action;
using Quaneno.Action.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Core.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Quaneno.SpiEncoder.Core.Rules
{
    internal class NX1Rule_BeforeActionSectionPathChanged : AbstractActionSourceRule<String>
    {
        public NX1Rule_BeforeActionSectionPathChanged(SpiEncoderProject project) : base(project) { }

        public override void Excuse()
        {
            try
            {
                //ファイルが存在しない場合、処理を行わない。
                if (File.Exists(Value))
                {
                    VioFile vioFile = EncodeFactory.Read(Value);
                    string result = Project.ActionSection.IsDuplicatedFile(ExValue, Value, vioFile);
                    if (result != null)
                    {
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0000, Value, result));
                    }
                    List<String> labels = (from section in Project.ActionSection.Items
                                            where Source.Equals(section.ActionSource) && !string.IsNullOrEmpty(section.ActionLabel)
                                            select section.ActionLabel).ToList();
                    // Counts the labels that at least one channel shares. For example, labels {A,
                    // B} against channels A and C give a count of 1, so the check below fails.
                    int count = (from label in labels select (from channel in vioFile.Channels where channel.Label == label select channel).Any()).Count((isok) => { return isok; });
                    // When a ChangeActionSectionAction handler is set, the label check is skipped
                    // entirely.
                    if (Project.ActionSection?.ChangeActionSectionAction == null && labels.Count != count)
                    {
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0012, Value));
                    }
                }
            }
            catch (Exception exc)
            {
                throw new Exception(exc.Message);
            }
        }
    }
}
