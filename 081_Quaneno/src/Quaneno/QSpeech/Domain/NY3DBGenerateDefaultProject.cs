 /*
  * Builds a demo speech project for an NY3 chip body on the NY3DB series, encodes its voice files
  * and writes the project file. Execute checks the body, sets options and pins, and adds one voice
  * section and step per configured file. It then appends a combined sentence that plays every
  * file, each followed by a shared mute section. Parts of at most 40 KB use table DB1 alone, while
  * larger parts mirror each step into DB3 and put the combined sentence there. Failed checks and
  * exceptions return a default result with Success false.
  */
 using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core;
using ChipSeries = Quaneno.QSpeech.Core.ChipSeries;

namespace Quaneno.QSpeech.Domain
{

    internal class NY3DBGenerateDefaultProject:IGenerateDefaultProject
    {
        public BuildProjectResult Execute(GenerateDefaultProjectConfigure configure)
        {
            try
            {
                var otp=OtpManager.GetBody(configure.Body);

                // The body must be known to OtpManager and belong to the NY3 family; otherwise
                // nothing is built.
                if(otp.Id==OtpManager.OTP_NULL||otp.Family!=ChipFamily.NY3)return new BuildProjectResult();

                QSpeechProject project=new QSpeechProject(ChipSeries.NY3DB,true);

                project.Initialize();

                // The body string must also parse as an ICBody name and be in this series' chip
                // list before it is selected.
                if(!Enum.TryParse<ICBody>(configure.Body,out var body))return new BuildProjectResult();

                if(!project.Chip.List.ContainsKey(body))return new BuildProjectResult();

                project.Chip.Value=body;

                project.Info.Client.Value="Demo";

                if(!(project.Option is NY3Option option))return new BuildProjectResult();
                
                // 40*1024 is 40960 bytes: a 32 KB part takes the DB1 layout with CS3 as special
                // key, and a 64 KB part takes the DB3 layout with CS5.
                bool supportDB1=otp.RomSizeInByte<=40*1024;

                SwitchType toggleOnOffType=SwitchType.OFF;

                StepTableType mainSentenceType=StepTableType.DB1;

                // Main is fixed at DB1, so the second table is always DB3.
                StepTableType virtualSentenceType=mainSentenceType==StepTableType.DB1? StepTableType.DB3:StepTableType.DB1;

                option.ToggleOnOff.Value=toggleOnOffType;

                option.OKY1Sentence.Value=supportDB1?OKYSentenceType.DB1:OKYSentenceType.DB3;

                option.SpecialSC.Key.Value=supportDB1?PinType.CS3:PinType.CS5;            

                // CS0 is only checked here, because its range is set once the steps exist; the
                // variable is then reused for CS5.
                NY3Pin pin=project.Pins[PinType.CS0] as NY3Pin;
                if(pin==null)return new BuildProjectResult();

                pin=project.Pins[PinType.CS5] as NY3Pin;
                if(pin==null)return new BuildProjectResult();

                // On small parts CS5 drives a push-pull interrupt output; on larger parts it is an
                // LL-triggered input that later gets the same range as CS0.
                if(supportDB1)
                {
                    pin.IO.Value=PinIoModeType.OUTPUT;
                    pin.InputOption.TriggerMode.RI.Value=PinTriggerMode3.NONE;
                    pin.OutputOption.OutputType.Value=PinOutputType.INTERRUPT_PUSH_PULL;                
                    pin.OutputOption.SinkCurrent.Value=SinkCurrentType.S24;
                }
                else
                {
                    pin.IO.Value=PinIoModeType.INPUT;
                    pin.InputOption.TriggerMode.RI.Value=PinTriggerMode3.LL;
                    pin.OutputOption.OutputType.Value=PinOutputType.TRIGGER_MODE;                
                    pin.OutputOption.SinkCurrent.Value=SinkCurrentType.S8;
                }
                
                pin=project.Pins[PinType.CS1] as NY3Pin;
                if(pin==null)return new BuildProjectResult();
                pin.IO.Value=PinIoModeType.INPUT;
                pin.InputOption.TriggerMode.EL.Value=PinTriggerMode1.LL;
                pin.InputOption.TriggerMode.UH.Value=PinTriggerMode2.EDGE;

                // CS1 and CS2 point at the final table, whose last step holds the combined
                // sentence.
                pin.Range.SentenceType.Value=supportDB1?StepTableType.DB1:StepTableType.DB3;
                
                pin=project.Pins[PinType.CS2] as NY3Pin;
                if(pin==null)return new BuildProjectResult();
                
                pin.IO.Value=PinIoModeType.INPUT;                
                pin.InputOption.TriggerMode.UH.Value=PinTriggerMode2.EDGE;
                pin.Range.SentenceType.Value=supportDB1?StepTableType.DB1:StepTableType.DB3;
                
                pin=project.Pins[PinType.CS3] as NY3Pin;
                if(pin==null)return new BuildProjectResult();
                
                pin.OutputOption.OutputType.Value=PinOutputType.SWITCHER_MODE_ON_HIGH;

                foreach( var item in configure.Sections)
                {
                    // The new section is read as the last item, so its index is also its step
                    // index: the third file gives index 2.
                    project.AddVoiceSection((VoiceEncodingFactor)item.Factor);
                    var section=project.VoiceSection.Items.ToArray();
                    var newSection=section[section.Length-1];

                    newSection.Path.Value=item.FilePath;
                    // Let the encoding started by setting the path finish before factor and play
                    // speed are changed.
                    newSection.Wait();

                    newSection.Factor.Value=(VoiceEncodingFactor)item.Factor;                    
                    newSection.PlaySpeed.Value=Core.Factory.ChipFactory.GetPlaySpeed(project.Chip.ICSeries,item.PlaySpeed);

                    project.AddStep(mainSentenceType,section.Length-1,newSection);

                    project.Sentences.Items[mainSentenceType][section.Length-1].PlaySpeed.Value=newSection.PlaySpeed.Value;

                    // Larger parts also mirror each step into the second table, with no output
                    // signal on CS3.
                    if(!supportDB1)
                    {
                        project.Sentences.Items[mainSentenceType][section.Length-1].OutputSignal[PinType.CS3].Value=StepOutputSignalType.None;
                        
                        project.AddStep(virtualSentenceType,section.Length-1,newSection);
                        project.Sentences.Items[virtualSentenceType][section.Length-1].PlaySpeed.Value=newSection.PlaySpeed.Value;
                        project.Sentences.Items[virtualSentenceType][section.Length-1].OutputSignal[PinType.CS3].Value=StepOutputSignalType.None;
                    }                
                }
                
                // With three files on a small part, DB1 steps 0 to 2 play one file each and step 3
                // is the combined sentence; on a large part DB3 holds the mirrors at 0 to 2 and
                // the combined sentence at 3.
                var finalSentenceType=supportDB1?StepTableType.DB1:StepTableType.DB3;

                // One mute section, shared by every entry of the combined sentence.
                project.AddMuteSection(1920,PlaySpeed.F8000);

                var sections=project.VoiceSection.Items.ToArray();

                foreach(var item in configure.Sections)
                {
                    // Files are matched by path in configure order; a repeated path matches the
                    // first such section each time, and a file with no match adds nothing.
                    foreach(var section in sections)
                    {
                        if(section.Path.Value==item.FilePath)
                        {
                            project.AddStep(finalSentenceType,configure.Sections.Count,section);
                            // The new entry is the last one in the final table and gets the
                            // section's speed; the mute entry that follows is handled the same
                            // way.
                            project.Sentences.Items[finalSentenceType][project.Sentences.Items[finalSentenceType].Count-1].PlaySpeed.Value=section.PlaySpeed.Value;

                            project.AddStep(finalSentenceType,configure.Sections.Count,project.MuteSection.Items[0]);
                            project.Sentences.Items[finalSentenceType][project.Sentences.Items[finalSentenceType].Count-1].PlaySpeed.Value=project.MuteSection.Items[0].PlaySpeed.Value;
                            break;
                        }
                    }
                }

                // Single-file keys range over steps 0 to Count-1, and the combined-sentence keys
                // CS1 and CS2 reach Count: three files give 2 and 3.
                foreach(var pinType in supportDB1?new PinType[]{PinType.CS0}:new PinType[]{PinType.CS0,PinType.CS5}){

                    pin=project.Pins[pinType] as NY3Pin;
                    if(pin==null)return new BuildProjectResult();
                    
                    pin.Range.Value=configure.Sections.Count-1;   
                }

                foreach(var pinType in new PinType[]{PinType.CS1,PinType.CS2}){                    

                    pin=project.Pins[pinType] as NY3Pin;
                    if(pin==null)return new BuildProjectResult();
                    
                    pin.Range.Value=configure.Sections.Count;   
                }

                // Setting a factor or speed starts a new encoding, so sizes are read once all
                // sections are done.
                project.RunAllRule();
                foreach(var item in project.VoiceSection.Items)item.Wait();

                BuildProjectResult result= new BuildProjectResult()
                {
                    UsedRomSize=project.Chip.RomUsed_OTP,
                    MaxRomSize=project.Chip.RomSize_OTP,                    
                };

                foreach(var item in project.VoiceSection.Items)
                {
                    // Entries are keyed by file name; unnamed sections and later sections whose
                    // name is already present are skipped.
                    if(!string.IsNullOrEmpty(item.FileName)&&!result.VoiceSectionInformation.ContainsKey(item.FileName))
                    {
                        result.VoiceSectionInformation.Add(item.FileName,new VoiceSectionInformation()
                        {                            
                            RomSize=item.RomSize_OTP,
                            Factor=item.Factor.Value,
                        });
                    }
                }                

                // Only strictly larger use fails; the result keeps its sizes and file data, but
                // nothing is written and Success stays false.
                if(project.Chip.RomUsed_OTP>project.Chip.RomSize_OTP)
                {                    
                    result.OverRomSize=true;
                    return result;
                }

                Core.Project.QSpeechProjectManager.Write(configure.OutputProjectPath,project,true);
                // A missing output file gives a default result, without the sizes.
                if(!File.Exists(configure.OutputProjectPath))return new BuildProjectResult();

                result.Success=true;

                return result;
            }
            catch
            {
                // Any exception during building also gives a default result.
                return new BuildProjectResult();
            }
        }
    }
}
