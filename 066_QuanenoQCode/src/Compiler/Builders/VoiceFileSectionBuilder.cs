/*
 * Builds the voice-file section of the model from its declaration statements. Each declaration
 * gives a label and a file name: the label must not clash with any existing label or an earlier
 * voice, the file extension picks the voice model type, and the tokens after the file name are
 * walked by a nested visitor that gathers encoding options. The options that were given are copied
 * onto the voice, which is added to a collection under its label with its position as play index.
 * Errors go to the build context and the failing statement is left out; the finished collection is
 * handed to the initializer.
 */
using System;
using System.Linq;
using Quaneno.QCode.Compiler.Model;

namespace Quaneno.QCode.Compiler.Builders
{
    class VoiceFileSectionBuilder : ISectionBuilder
    {
        /// <summary>
        /// Only declaration statements are built; other statement kinds in the section are skipped
        /// without an error.
        /// </summary>
        public void Build(BuildContext context, Syntax.Section section)
        {
            var collection = new QCodeElementCollection<IQCodeVoiceFile>();

            foreach (var stmt in section.Statements.OfType<Syntax.DeclarationStatement>())
            {
                BuildStatement(context, stmt, collection);
            }

            // Called once after the loop, so the initializer gets the full collection, even an
            // empty one.
            context.Initializer.SetVoiceFileSection(collection);

        }

        /// <summary>
        /// Every field stays null until its option appears, and null means the option was not
        /// given, so the voice keeps its own default for it.
        /// </summary>
        class VoiceParamVisitor : Syntax.QCodeSyntaxWalker
        {
            public VoiceFactorModel Factor;
            public BooleanModel NoiseFilter;
            public NumberModel NoiseFilterEq;
            public VoiceFrameSizeModel Ny4FrameSize;
            public BooleanModel Split;
            public BooleanModel EnableMarks;
            public VoiceBandwidthModel Bandwidth;
            public VoiceAlgorithmModel Algorithm;
            public BooleanModel Loop;

            readonly BuildContext _context;
            public VoiceParamVisitor(BuildContext context)
            {
                _context = context;
            }

            /// <summary>
            /// A nested declaration is handled whole by ProcessDeclaration and its children are not
            /// walked, so its keywords and numbers never reach AcceptToken.
            /// </summary>
            public override void AcceptNode(Syntax.INode node)
            {
                if (node is Syntax.DeclarationStatement)
                {
                    ProcessDeclaration((Syntax.DeclarationStatement)node);
                }
                else
                {
                    base.AcceptNode(node);
                }
            }

            public override void AcceptToken(Syntax.IToken token)
            {
                // For a repeated option both locations are reported and the later value is still
                // stored; the same pattern holds for each option below.
                if (token is Syntax.TypedToken<Quaneno.Core.VoiceEncodingFactor>)
                {
                    if (Factor != null)
                    {
                        _context.AddError(Factor.Location, QCodeErrorId.INVALID_OPTION_DUPLICATE);
                        _context.AddError(token.Location, QCodeErrorId.INVALID_OPTION_DUPLICATE);
                    }
                    var factorToken = (Syntax.TypedToken<Quaneno.Core.VoiceEncodingFactor>)token;
                    Factor = new VoiceFactorModel(factorToken.Value, token.Location);
                }
                else if (token is Syntax.TypedToken<Quaneno.Core.NY4VoiceFrameSize>)
                {
                    if (Ny4FrameSize != null)
                    {
                        _context.AddError(Ny4FrameSize.Location, QCodeErrorId.INVALID_OPTION_DUPLICATE);
                        _context.AddError(token.Location, QCodeErrorId.INVALID_OPTION_DUPLICATE);
                    }
                    var frameSize =((Syntax.TypedToken<Quaneno.Core.NY4VoiceFrameSize>)token).Value;
                    Ny4FrameSize = new VoiceFrameSizeModel(frameSize, token.Location);
                }
                else if (token is Syntax.VoiceSplitToken)
                {
                    if (Split != null)
                    {
                        _context.AddError(Split.Location, QCodeErrorId.INVALID_OPTION_DUPLICATE);
                        _context.AddError(token.Location, QCodeErrorId.INVALID_OPTION_DUPLICATE);
                    }
                    Split = new BooleanModel(true, token.Location, token.OriginalText);
                }
                else if (token is Syntax.ReservedWordToken)
                {
                    // VOICE_SPLIT as a reserved word is accepted and changes nothing, and any
                    // reserved word not listed falls out of the switch with no error and no
                    // effect.
                    switch (((Syntax.ReservedWordToken)token).Id)
                    {
                        case Syntax.ReservedWordId.VOICE_SPLIT:
                            break;
                        case Syntax.ReservedWordId.VOICE_INTERPOLATION:
                            if (NoiseFilter != null)
                            {
                                _context.AddError(NoiseFilter.Location, QCodeErrorId.INVALID_OPTION_DUPLICATE);
                                _context.AddError(token.Location, QCodeErrorId.INVALID_OPTION_DUPLICATE);
                            }
                            NoiseFilter = new BooleanModel(true, token.Location, token.OriginalText);
                            break;
                        case Syntax.ReservedWordId.VOICE_NO_INTERPOLATION:
                            if (NoiseFilter != null)
                            {
                                _context.AddError(NoiseFilter.Location, QCodeErrorId.INVALID_OPTION_DUPLICATE);
                                _context.AddError(token.Location, QCodeErrorId.INVALID_OPTION_DUPLICATE);
                            }
                            NoiseFilter = new BooleanModel(false, token.Location, token.OriginalText);
                            break;
                        case Syntax.ReservedWordId.VOICE_ENABLE_MARK:
                            if (EnableMarks != null)
                            {
                                _context.AddError(EnableMarks.Location, QCodeErrorId.INVALID_OPTION_DUPLICATE);
                                _context.AddError(token.Location, QCodeErrorId.INVALID_OPTION_DUPLICATE);
                            }
                            EnableMarks = new BooleanModel(true, token.Location, token.OriginalText); 
                            break;
                        case Syntax.ReservedWordId.VOICE_LOOP:
                            if (Loop != null)
                            {
                                _context.AddError(Loop.Location, QCodeErrorId.INVALID_OPTION_DUPLICATE);
                                _context.AddError(token.Location, QCodeErrorId.INVALID_OPTION_DUPLICATE);
                            }
                            Loop = new BooleanModel(true, token.Location, token.OriginalText);
                            break;
                    }
                }
                else
                {
                    //parse error: unknown option.

                    _context.AddError(token.Location, QCodeErrorId.PARSE_ERROR_WITH_REASON, "unknown option: " + token.OriginalText);
                    
                }

            }

            /// <summary>
            /// The first reserved word in the declaration decides its kind. An algorithm
            /// declaration needs exactly two reserved words, e.g. keys [Algorithm, Adpcm4] leads to
            /// SetAlgorithm with Adpcm4; interpolation and bandwidth take the first number token
            /// among the children. Any other first word, or a missing word or number, is a parse
            /// error at the declaration.
            /// </summary>
            private void ProcessDeclaration(Syntax.DeclarationStatement node)
            {
                var keys = node.Children.OfType<Syntax.ReservedWordToken>().ToList();
                if (keys.Count < 1)
                {
                    _context.AddError(node.Location, QCodeErrorId.PARSE_ERROR);
                    return;
                }

                if (keys[0].Id == Syntax.ReservedWordId.Algorithm)
                {
                    if (keys.Count != 2)
                    {
                        _context.AddError(node.Location, QCodeErrorId.PARSE_ERROR);
                        return;
                    }
                    SetAlgorithm(node, keys[1]);
                }
                else if (keys[0].Id == Syntax.ReservedWordId.VOICE_INTERPOLATION)
                {
                    var interpolationValue = node.Children.OfType<Syntax.NumberToken>().FirstOrDefault();
                    if (interpolationValue == null)
                    {
                        _context.AddError(node.Location, QCodeErrorId.PARSE_ERROR);
                        return;
                    }

                    SetNoiseFilterEq(keys[0], interpolationValue);
                }
                else if (keys[0].Id == Syntax.ReservedWordId.VOICE_BANDWIDTH)
                {
                    var bandwidthValue = node.Children.OfType<Syntax.NumberToken>().FirstOrDefault();
                    if (bandwidthValue == null)
                    {
                        _context.AddError(node.Location, QCodeErrorId.PARSE_ERROR);
                        return;
                    }

                    SetBandwidth(node, bandwidthValue);


                }
                else
                {
                    //parse error
                    _context.AddError(node.Location, QCodeErrorId.PARSE_ERROR);
                    return;
                }

            }

            /// <summary>
            /// Only the first bandwidth declaration is used: once Bandwidth is set, later ones are
            /// ignored with no error. The number must equal the integer value of some
            /// VoiceEncodingBandwidth member; a number matching none is reported with its original
            /// text.
            /// </summary>
            private void SetBandwidth(Syntax.DeclarationStatement bandwidth, Syntax.NumberToken num)
            {
                if (this.Bandwidth == null)
                {
                    var values = Enum.GetValues(typeof(Quaneno.Core.VoiceEncodingBandwidth)).OfType<Quaneno.Core.VoiceEncodingBandwidth>();
                    if (values.Any(o => (int)o == num.Value))
                    {
                        this.Bandwidth = new VoiceBandwidthModel(values.First(o => (int)o == num.Value), num.Location, bandwidth.Location);
                    }
                    else
                    {
                        _context.AddError(num.Location, QCodeErrorId.INVALID_VOICE_BANDWIDTH, num.OriginalText);
                    }
                }

            }

            /// <summary>
            /// Adm4 maps to PseudoAdm4, and both SBC1 and Subband map to SBC1. A later algorithm
            /// declaration overwrites an earlier one without a duplicate error, and a second
            /// keyword naming no algorithm is a parse error at that keyword.
            /// </summary>
            private void SetAlgorithm(Syntax.DeclarationStatement node, Syntax.ReservedWordToken keyword)
            {
                switch (keyword.Id)
                {
                    case Syntax.ReservedWordId.Adm4:
                        this.Algorithm = new VoiceAlgorithmModel(Quaneno.Core.VoiceEncodingAlgorithm.PseudoAdm4, node.Location);
                        break;
                    case Syntax.ReservedWordId.Adm5:
                        this.Algorithm = new VoiceAlgorithmModel(Quaneno.Core.VoiceEncodingAlgorithm.ADM5, node.Location);
                        break;
                    case Syntax.ReservedWordId.Adpcm4:
                        this.Algorithm = new VoiceAlgorithmModel(Quaneno.Core.VoiceEncodingAlgorithm.ADPCM4, node.Location);
                        break;
                    case Syntax.ReservedWordId.Adpcm5:
                        this.Algorithm = new VoiceAlgorithmModel(Quaneno.Core.VoiceEncodingAlgorithm.ADPCM5, node.Location);
                        break;
                    case Syntax.ReservedWordId.Celp:
                        this.Algorithm = new VoiceAlgorithmModel(Quaneno.Core.VoiceEncodingAlgorithm.CELP, node.Location);
                        break;
                    case Syntax.ReservedWordId.SBC1:
                    case Syntax.ReservedWordId.Subband:
                        this.Algorithm = new VoiceAlgorithmModel(Quaneno.Core.VoiceEncodingAlgorithm.SBC1, node.Location);
                        break;
                    case Syntax.ReservedWordId.SBC2:
                        this.Algorithm = new VoiceAlgorithmModel(Quaneno.Core.VoiceEncodingAlgorithm.SBC2, node.Location);
                        break;
                    case Syntax.ReservedWordId.PCM:
                        this.Algorithm = new VoiceAlgorithmModel(Quaneno.Core.VoiceEncodingAlgorithm.PCM, node.Location);
                        break;
                    default:
                        _context.AddError(keyword.Location, QCodeErrorId.PARSE_ERROR);
                        break;
                }


            }

            /// <summary>
            /// The equaliser value must lie in -3..3 inclusive, e.g. -3 and 3 are accepted and 4 is
            /// rejected. A valid value also turns interpolation on when it was not given, using the
            /// keyword's location, while an earlier explicit no-interpolation keeps its false
            /// value. A later value overwrites an earlier one without a duplicate error.
            /// </summary>
            private void SetNoiseFilterEq(Syntax.ReservedWordToken key, Syntax.NumberToken num)
            {
                if (num.Value > 3 || num.Value < -3)
                {
                    _context.AddError(num.Location, QCodeErrorId.PARSE_ERROR);
                    return;
                }
                if (this.NoiseFilter == null) this.NoiseFilter = new BooleanModel(true, key.Location, key.OriginalText);
                this.NoiseFilterEq = new NumberModel(num.Value, num.Location);


            }
        }

        /// <summary>
        /// Only settings that were given are assigned, so absent options keep the voice's defaults;
        /// NoiseFilter is stored as Interpolation and Loop as EnableLoop.
        /// </summary>
        private static void CopySettingToVoice(VoiceParamVisitor visitor, IQCodeVoiceFile voice)
        {
            if (visitor.Factor != null)
            {
                voice.Factor = visitor.Factor;
            }
            if (visitor.NoiseFilter != null)
            {
                voice.Interpolation = visitor.NoiseFilter;
            }
            if (visitor.Ny4FrameSize != null)
            {
                voice.FrameSize = visitor.Ny4FrameSize;
            }
            if (visitor.Split != null)
            {
                voice.Split = visitor.Split;
            }
            if (visitor.Algorithm != null)
            {
                voice.Algorithm = visitor.Algorithm;
            }
            if (visitor.Bandwidth != null)
            {
                voice.Bandwidth = visitor.Bandwidth;
            }
            if (visitor.EnableMarks != null)
            {
                voice.EnableMarks = visitor.EnableMarks;
            }
            if (visitor.NoiseFilterEq != null)
            {
                voice.NoiseFilterEq = visitor.NoiseFilterEq;
            }
            if (visitor.Loop != null)
            {
                voice.EnableLoop = visitor.Loop;
            }


        }

        /// <summary>
        /// Requires a file name token and a label that is unused both in the model and among
        /// earlier voices of this section. RegisterPlayIndex is the count before the add, so the
        /// first voice gets 0 and the next 1; a statement that fails takes no index.
        /// </summary>
        protected virtual void BuildStatement(BuildContext context, Syntax.DeclarationStatement stmt, QCodeElementCollection<IQCodeVoiceFile> collection)
        {
            var ident = stmt.Identifier;

            var file = stmt.Children.OfType<Syntax.FileNameToken>().FirstOrDefault();

            if (file == null)
            {
                context.AddError(stmt.Location, QCodeErrorId.PARSE_ERROR);
                return;
            }


            if (context.Model.CheckLabelExists(ident.OriginalText) || collection.ContainsKey(ident.OriginalText))
            {
                context.AddError(ident.Location, QCodeErrorId.REDEFINED_LABEL, ident);
                return;
            }


            var voice = createVoiceFile(context, stmt);
            if (voice != null)
            {
                voice.RegisterPlayIndex = collection.Count;
                collection.Add(ident.OriginalText, voice);
            }
        }

        /// <summary>
        /// Relies on BuildStatement having already checked that a file name token exists, since
        /// file is used here without a null test.
        /// </summary>
        IQCodeVoiceFile createVoiceFile(BuildContext context, Syntax.DeclarationStatement stmt)
        {


            var ident = stmt.Identifier;


            var file = stmt.Children.OfType<Syntax.FileNameToken>().FirstOrDefault();

            var fileName = new NameModel(file.FileName, file.Location);

            string extension = string.Empty;

            // If Path.GetExtension throws for this file name, it is reported as FILE_NOT_FOUND and
            // no voice is made.
            try
            {
                // Lower-casing and trimming make e.g. ".WAV " match ".wav"; a null extension falls
                // through to the default case.
                extension = System.IO.Path.GetExtension(fileName.Text)?.ToLower().Trim();
            }
            catch (Exception)
            {
                context.AddError(stmt.Location, QCodeErrorId.FILE_NOT_FOUND);
                return null;
            }
                                    
            IQCodeVoiceFile voice;

            // Any other extension, e.g. ".mp3", is reported at the file name and yields null, so
            // nothing is added.
            switch (extension)
            {
                case ".wav":
                    voice = new QCodeWavFile(ident.OriginalText, fileName);
                    break;
                case ".telrevan":
                    voice = new QCodeTelrevanFile(ident.OriginalText, fileName);
                    break;
                case ".nyw":
                    voice = new QCodeNywFile(ident.OriginalText, fileName);
                    break;
                case ".vnx":
                case ".v4x":
                case ".v5x":
                case ".v5px":
                case ".v6x":
                case ".v7x":
                    voice = new QCodeVnxFile(ident.OriginalText, fileName);
                    break;
                case ".wsk":
                    voice = new QCodeWskFile(ident.OriginalText, fileName);
                    break;
                default:
                    context.AddError(file.Location, QCodeErrorId.INVALID_OPEN_FILE_WITH_ERROR);
                    return null;
            }
            var params_ = new VoiceParamVisitor(context);

            // Only the children after the file name token are walked as options; SkipWhile drops
            // everything before it and Skip(1) drops the token itself.
            foreach (var item in stmt.Children.SkipWhile(item => item != file).Skip(1))
            {
                item.Accept(params_);
            }

            CopySettingToVoice(params_, voice);

            // The voice's location is the whole declaration, not just its file name.
            voice.Location = stmt.Location;

            return voice;
        }
    }
}
