/*
 * Stands in for a step whose kind is known only by its name. resolve looks the name up and builds
 * the concrete step it forwards to. calcRefCount, validate, collectInformation, codegen and
 * IsForbiddenIn then delegate to that step. IStepTargetTypeService is asked first; when it yields
 * none of the listed types, the lowercased name is searched among voice files, tone files and
 * dictionary entries. resolve must run before the other calls: until then the target is null, so
 * the step validates as an error and generates no code.
 */
using System;
using System.IO;

using Quaneno.QCode.Compiler.Model;

using Quaneno.QCode.Compiler.NY45.Model.Steps;
using Quaneno.QCode.Compiler.NY45.Services;
using QStepUnknown = Quaneno.QCode.Compiler.NY45.Model.StepUnknown;
using Quaneno.QCode.Compiler.CodeGen.Nyasm;
using Quaneno.QCode.Compiler.NY45.CodeGen;

namespace Quaneno.QCode.Compiler.NY45.Model
{
    /// <summary>
    /// いろんなステップを集約して、それに転送します。
    /// </summary>
    internal class StepUnknown : Step , IUsageRestrictedStep
    {
        /// <summary>
        /// Null until resolve finds a match, and stays null if every lookup fails.
        /// </summary>
        Step targetStep;
        public StepUnknown()
        {
            this.Type = StepType.TYPE_UNKNOWN;
        }
        public Step TargetStep { get { return targetStep; } }
        public override void resolve(IServiceProvider provider)
        {
                  
            
            var resolver = provider.GetService<IStepTargetTypeService>();
            var type = resolver.GetTargetType(Name);
            // The target steps receive this lowercased name, and the resource searches compare
            // against it. File labels and file names are lowercased too, so matching ignores the
            // case of the source text.
            string name = this.Name.ToLower();
            if (type == StepTargetType.InputState)
            {
                targetStep = new StepChangeInputState() { StateName = name };
            }
            else if (type == StepTargetType.OutputState)
            {
                targetStep = new StepChangeOutputState() { StateName = name };
            }
            else if (type == StepTargetType.Asm)
            {
                targetStep = new StepAsm() { AsmName = name };
            }
            else if (type == StepTargetType.Subroutine)
            {
                targetStep = new StepSubroutine() { Name = name };
            }
            else if (type == StepTargetType.Sentence)
            {
                targetStep = new StepSystemFunctionPlayS() { SentenceName = name };
            }
            else if (type == StepTargetType.Macro)
            {
                targetStep = new StepMacro() { Name = name };
            }
            else if (type == StepTargetType.PathFg)
            {
                targetStep = new StepPath() { Name = name };
            }
            else if (type == StepTargetType.PathBg)
            {
                targetStep = new StepBgPath() { Name = name };
            }
            else if (type == StepTargetType.WaveMarkState)
            {
                targetStep = new StepChangeWavemarkState()
                {
                    Name = name,
                    FgPath = FgPath,
                    BgPath = BgPath,
                    Location = Location
                };
            }
            else if (type == StepTargetType.ActionMarkState)
            {
                targetStep = new StepChangeActionmarkState()
                {
                    Name = name,
                    FgPath = FgPath,
                    BgPath = BgPath,
                    Location = Location
                };
            }
            else if (type == StepTargetType.MelodyMarkState)
            {
                targetStep = new StepChangeMelodymarkState()
                {
                    Name = name,
                    FgPath = FgPath,
                    BgPath = BgPath,
                    Location = Location
                };
            }
            else if (type == StepTargetType.NoteOnState)
            {
                targetStep = new StepChangeNoteOnState()
                {
                    Name = name,
                    FgPath = FgPath,
                    BgPath= BgPath,
                    Location = Location
                };
            }
            else if (type == StepTargetType.Label)
            {
                targetStep = new StepSystemFunctionJumpLabel()
                {
                    Name = name,
                    FgPath = FgPath,
                    BgPath = BgPath,
                    Location = Location
                };
            }
            else
            {
                //　音声リソース、音名リソース、辞書等で判定。
                var voice = provider.GetService<IVoiceFileService>();
                var tone = provider.GetService<IToneFileService>();
                var dic = provider.GetService<IMdbService>();
                var ec = provider.GetService<IErrorCollect>();




                // Every voice file, tone file and dictionary entry is checked, and each hit
                // overwrites procName. With several hits the last source wins: dictionary over
                // tone over voice. For example, a name matching both a voice label and a
                // dictionary entry ends up as a PlayMRaw step named by the entry's label.
                bool isVoice = false;
                bool isTone = false;
                bool isMdb = false;
                string procName = "";
                foreach (var file in voice.AllVoiceFile)//音声
                {
                    string filelabel = file.Label.ToLower();
                    // A name may match either a file's label or its file name without the
                    // directory, extension included. For example, "chime.wav" matches a file at
                    // "sounds/Chime.wav".
                    string key = Path.GetFileName(file.FileName.Text).ToLower();
                    if (name == filelabel || name == key)
                    {
                        procName = filelabel;
                        isVoice = true;
                    }
                }
                foreach (var file in tone.AllToneFiles)//音
                {
                    string filelabel = file.Label.ToLower();
                    string key = Path.GetFileName(file.FileName).ToLower();
                    if (name == filelabel || name == key)
                    {
                        procName = filelabel;
                        isTone = true;
                    }
                }
                if (dic.HasMdb)//辞書分類子
                {
                    var entity = dic.GetEntry(name);
                    if (entity != null)
                    {
                        // The dictionary entry's label is used as is, not lowercased like the file
                        // labels.
                        procName = entity.Label;
                        isMdb = true;
                    }
                }
                // Only voice-versus-tone and voice-versus-dictionary clashes are reported. A name
                // found as both a tone and a dictionary entry resolves to the dictionary without
                // an error.
                if (isVoice && isTone || isVoice && isMdb)
                {
                    ec.Add(Location, QCodeErrorId.NO_144, this.Name);
                }
                if (isVoice)
                {
                    targetStep = new StepSystemFunctionVoiceName5A()
                    {
                        Name = procName,
                        VoiceName = procName
                    };
                }
                if (isTone)
                {
                    targetStep = new StepSystemFunctionPlayTRaw(false)
                    {
                        Location = this.Location,
                        Name = procName,
                        ToneName = procName,
                        FgPath = FgPath,
                        BgPath = BgPath
                    };
                }
                if (isMdb)//辞書分類子
                {
                    targetStep = new StepSystemFunctionPlayMRaw(false)
                    {
                        Location =  this.Location,
                        Name = procName,
                         MelodyName = procName,
                    };
                }
            }
            // Path and location are copied onto every target here, including types whose
            // initializer already set them, so checks such as IsBg1 on the target see this step's
            // context. Taking the target's Type lets code that inspects Type see the resolved
            // kind; an unresolved step keeps TYPE_UNKNOWN.
            if (targetStep != null)
            {
                targetStep.FgPath = FgPath;
                targetStep.BgPath = BgPath;
                targetStep.Location = Location;
                this.Type = targetStep.Type;
            }
        }
        public override void calcRefCount(IServiceProvider provider)
        {
            if (targetStep != null)
            {
                targetStep.calcRefCount( provider);
            }
        }
        public override void validate(IErrorCollect ec, IServiceProvider provider)
        {
            if (targetStep == null)
            {
                // An unresolved name is reported once with NO_538, and nothing else is checked.
                ec.Add(Location, QCodeErrorId.NO_538, Name);
                return;
            }
            targetStep.validate(ec, provider);
        }
        /// <summary>
        /// 必要な指定回数を集計をします。このメソッドは、すべてのオペランドが取得された後に呼ばれます。
        /// </summary>
        public override void collectInformation(IServiceProvider provider)
        {
            if (targetStep != null)
            {
                targetStep.collectInformation(provider);
            }
        }
        public override INyasmCode codegen(IServiceProvider provider)
        {
            if (targetStep != null)
            {
                return targetStep.codegen(provider);
            }
            else
            {
                // An unresolved step contributes an empty code collection, so code generation can
                // still proceed after errors.
                return new NyasmCodeCollection();
            }
        }



        public override bool IsForbiddenIn(IQCodePath path, IServiceProvider provider)
        {
            // Not forbidden when unresolved or when the target does not implement
            // IUsageRestrictedStep; otherwise the target's own rule decides.
            return targetStep != null &&  targetStep is IUsageRestrictedStep && targetStep != null && ((IUsageRestrictedStep)targetStep).IsForbiddenIn(path, provider);
        }
    }

}
