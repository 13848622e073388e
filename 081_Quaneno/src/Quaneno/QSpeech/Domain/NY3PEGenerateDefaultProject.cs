 /*
  * Builds a demo speech project for an NY3 body on the NY3PE series, in the same way as the NY3DB
  * builder but keyed on pin count. Parts with at most two pins use table DB1 alone with Oky2Select
  * on. Other parts mirror each step into DB3, make CS5 an LL-triggered input and put the combined
  * sentence in DB3. CS2 alone ranges up to the combined sentence. Failed checks and exceptions
  * return a default result; an over-size project returns its sizes unwritten.
  */
 using System;
using System.IO;
using System.Linq;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.QSpeech.Core;
using ChipSeries = Quaneno.QSpeech.Core.ChipSeries;

namespace Quaneno.QSpeech.Domain
{

    internal class NY3PEGenerateDefaultProject:IGenerateDefaultProject
    {
        public BuildProjectResult Execute(GenerateDefaultProjectConfigure configure)
        {
            try
            {
                var otp=OtpManager.GetBody(configure.Body);

                // The body must be a known NY3 body, parse as ICBody and be in this series' chip
                // list.
                if(otp.Id==OtpManager.OTP_NULL||otp.Family!=ChipFamily.NY3)return new BuildProjectResult();

                QSpeechProject project=new QSpeechProject(ChipSeries.NY3PE,true);

                project.Initialize();

                if(!Enum.TryParse<ICBody>(configure.Body,out var body))return new BuildProjectResult();

                if(!project.Chip.List.ContainsKey(body))return new BuildProjectResult();

                project.Chip.Value=body;

                project.Info.Client.Value="Demo";

                if(!(project.Option is NY3Option option))return new BuildProjectResult();
                
                // Two or fewer pins select the DB1 layout: a 2-pin part uses DB1 only, while a
                // 3-pin part adds DB3.
                bool supportDB1=otp.PinCount<=2;

                SwitchType toggleOnOffType=SwitchType.OFF;

                StepTableType mainSentenceType=StepTableType.DB1;

                StepTableType virtualSentenceType=mainSentenceType==StepTableType.DB1? StepTableType.DB3:StepTableType.DB1;

                option.ToggleOnOff.Value=toggleOnOffType;

                option.Oky2Select.Value=supportDB1?SwitchType.ON:SwitchType.OFF;

                // CS0 is only checked here; CS5 is configured only on larger parts, though both
                // pins must exist.
                NY3Pin pin=project.Pins[PinType.CS0] as NY3Pin;
                if(pin==null)return new BuildProjectResult();

                pin=project.Pins[PinType.CS5] as NY3Pin;
                if(pin==null)return new BuildProjectResult();

                if(!supportDB1)
                {
                    pin.IO.Value=PinIoModeType.INPUT;
                    pin.InputOption.TriggerMode.RI.Value=PinTriggerMode3.LL;
                }
                
                pin=project.Pins[PinType.CS2] as NY3Pin;
                if(pin==null)return new BuildProjectResult();
                pin.IO.Value=PinIoModeType.INPUT;
                pin.InputOption.TriggerMode.EL.Value=PinTriggerMode1.LL;
                pin.InputOption.TriggerMode.UH.Value=PinTriggerMode2.EDGE;

                // CS2 ranges over the final table, whose last step is the combined sentence.
                pin.Range.SentenceType.Value=supportDB1?StepTableType.DB1:StepTableType.DB3;

                foreach( var item in configure.Sections)
                {
                    project.AddVoiceSection((VoiceEncodingFactor)item.Factor);
                    var section=project.VoiceSection.Items.ToArray();
                    // The new section is the last item, so its index is also its step index.
                    var newSection=section[section.Length-1];

                    newSection.Path.Value=item.FilePath;
                    // Let the encoding started by setting the path finish before factor and speed
                    // change it.
                    newSection.Wait();

                    newSection.Factor.Value=(VoiceEncodingFactor)item.Factor;                    
                    newSection.PlaySpeed.Value=Core.Factory.ChipFactory.GetPlaySpeed(project.Chip.ICSeries,item.PlaySpeed);

                    project.AddStep(mainSentenceType,section.Length-1,newSection);

                    project.Sentences.Items[mainSentenceType][section.Length-1].PlaySpeed.Value=newSection.PlaySpeed.Value;

                    // Larger parts mirror each step into DB3; unlike the NY3DB builder, no CS3
                    // output signal is set.
                    if(!supportDB1)
                    {                        
                        project.AddStep(virtualSentenceType,section.Length-1,newSection);
                        project.Sentences.Items[virtualSentenceType][section.Length-1].PlaySpeed.Value=newSection.PlaySpeed.Value;
                    }                
                }
                
                // Small parts append the combined sentence to DB1 after the single-file steps;
                // larger parts put it in DB3 at index Count.
                var finalSentenceType=supportDB1?StepTableType.DB1:StepTableType.DB3;

                project.AddMuteSection(1920,PlaySpeed.F8000);

                var sections=project.VoiceSection.Items.ToArray();

                foreach(var item in configure.Sections)
                {
                    // Paths are matched in configure order, so repeated paths reuse the first
                    // matching section and unmatched files add nothing. Each match adds the file
                    // and then the mute section, copying the speed to the last entry.
                    foreach(var section in sections)
                    {
                        if(section.Path.Value==item.FilePath)
                        {
                            project.AddStep(finalSentenceType,configure.Sections.Count,section);
                            project.Sentences.Items[finalSentenceType][project.Sentences.Items[finalSentenceType].Count-1].PlaySpeed.Value=section.PlaySpeed.Value;

                            project.AddStep(finalSentenceType,configure.Sections.Count,project.MuteSection.Items[0]);
                            project.Sentences.Items[finalSentenceType][project.Sentences.Items[finalSentenceType].Count-1].PlaySpeed.Value=project.MuteSection.Items[0].PlaySpeed.Value;
                            break;
                        }
                    }
                }

                // CS0 (and CS5 on larger parts) ranges to Count-1 and CS2 to Count: two files give
                // 1 and 2.
                foreach(var pinType in supportDB1? new PinType[]{PinType.CS0}: new PinType[]{PinType.CS0,PinType.CS5}){

                    pin=project.Pins[pinType] as NY3Pin;
                    if(pin==null)return new BuildProjectResult();
                    
                    pin.Range.Value=configure.Sections.Count-1;   
                }

                foreach(var pinType in new PinType[]{PinType.CS2}){                    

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
                    // Entries are keyed by file name through the indexer, so a later section with
                    // the same name replaces the earlier entry.
                    if(!string.IsNullOrEmpty(item.FileName))
                    {
                        result.VoiceSectionInformation[item.FileName]=new VoiceSectionInformation()
                        {                            
                            RomSize=item.RomSize_OTP,
                            Factor=item.Factor.Value,
                        };
                    }
                }                

                // Equal use still fits; an over-size project returns its sizes and file data
                // without being written.
                if(project.Chip.RomUsed_OTP>project.Chip.RomSize_OTP)
                {                    
                    result.OverRomSize=true;
                    return result;
                }

                Core.Project.QSpeechProjectManager.Write(configure.OutputProjectPath,project,true);
                // The write is confirmed by the file existing; otherwise a default result without
                // sizes is returned.
                if(!File.Exists(configure.OutputProjectPath))return new BuildProjectResult();

                result.Success=true;

                return result;
            }
            catch
            {
                // Any exception also gives a default result.
                return new BuildProjectResult();
            }
        }
    }    
}
