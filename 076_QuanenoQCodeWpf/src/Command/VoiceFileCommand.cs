/*
 * Voice file commands, one per chip family, show a dialog listing the project's voice files. When
 * it is accepted, they rebuild the Voice File section with one assignment per row: label, path
 * relative to the project, and an argument list. absVoiceFileCommand holds the shared helpers: the
 * section rewrite, the option-row view model and the noise filter argument. The families differ in
 * their dialog and in how a row's encoding options become arguments. NX1VoiceFileCommand derives
 * from SectionCommand directly but still calls the shared rewrite.
 */
using Quaneno.CodeDom;
using Quaneno.CodeDom.QCode;
using Quaneno.Core;
using Quaneno.QCode.Refactor;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.ViewModel.SingleFile;
using Quaneno.QCode.Wpf.View.SingleFile;
using Quaneno.QFile;
using Quaneno.Util;
using System;
using Quaneno.QCode.Wpf.ViewModel.VoiceFile.NX1;
using System.Collections.Generic;
using Quaneno.QCode.Wpf.ViewModel.VoiceFile.IxbeZo;
using Quaneno.QCode.Wpf.ViewModel.VoiceFile;
using Quaneno.QCode.Wpf.View.VoiceFile;
using Quaneno.QCode.Parser;
using Quaneno.QCode.Core.Project;

namespace Quaneno.QCode.Wpf.Command
{
	/// <summary>
	/// Represents a base class with supporting logic for generic VoiceFile related operations.
	/// </summary>
	abstract class absVoiceFileCommand : SectionCommand
	{
		/// <summary>
		/// This is the section name the rewrite replaces; NX1VoiceFileCommand declares the same
		/// text, so both write the same section.
		/// </summary>
		public static string SectionName { get => "Voice File"; }

		protected absVoiceFileCommand()
		{
		}

		/// <summary>
		/// With noise true, the optimizer level maps to i=-1 (Extreme), -2 (Stronger), -3 (Strong),
		/// 0 (Normal), 1 (Weak), 2 (Weaker) or 3 (Weakest). False gives ni, and null gives null, as
		/// does true with any other level. For example, true with Strong gives i=-3.
		/// </summary>
		internal static string GetNoiseFilterAndOptimise(bool? noise, NoiseFilterEqOptimizerType optimize)
		{
			if (noise == true)
			{
				if (optimize == NoiseFilterEqOptimizerType.Extreme)
					return "i=-1";
				else if (optimize == NoiseFilterEqOptimizerType.Stronger)
					return "i=-2";
				else if (optimize == NoiseFilterEqOptimizerType.Strong)
					return "i=-3";
				else if (optimize == NoiseFilterEqOptimizerType.Normal)
					return "i=0";
				else if (optimize == NoiseFilterEqOptimizerType.Weak)
					return "i=1";
				else if (optimize == NoiseFilterEqOptimizerType.Weaker)
					return "i=2";
				else if (optimize == NoiseFilterEqOptimizerType.Weakest)
					return "i=3";
			}
			if (noise == false)
				return "ni";
			return null;
		}

		/// <summary>
		/// Rewrites the whole "Voice File" section from the rows of the accepted dialog: each file
		/// by its path relative to the project, with the arguments getArgs gives it.
		/// </summary>
		internal static void ReplaceVoiceFileSection<TItem>(IProject project, AudioFileCollectionViewModel<TItem> vm, Func<TItem, string[]> getArgs)
			where TItem : AudioFileViewModel
		{
			// The folder last used in the dialog is stored as the starting folder for next time.
			global::Quaneno.QCode.ApplicationSetting.VoiceFileDirectory = vm.InitialDirectory;
			// The section is built from scratch, so a row removed in the dialog is dropped from
			// the script, and rows are written in the dialog's order.
			var section = CodeGenerator.CreateSection(SectionName);
			foreach (var item in vm.Items)
			{
				var relativePath = QCodeUtil.GetRelativeFilePath(item.FileName, project.Directory);
				section.Statements.Add(CodeGenerator.CreateFileAssignStatement(item.Label, relativePath, getArgs(item)));
			}
			LayoutManager.ReplaceSection(SectionName, section);
		}

		/// <summary>
		/// The rows of the project's voice files, for the chips whose encode options the dialog
		/// keeps as they are.
		/// </summary>
		internal static OptionAudioFileCollectionViewModel CreateOptionViewModel(IProject project, global::Quaneno.QCode.Core.FileType encoded)
		{
			// The dialog accepts wave files, NYW files and the chip family's own encoded type
			// given by the caller, such as V4X for NY4.
			var fileTypes = new[] { global::Quaneno.QCode.Core.FileType.Wave, global::Quaneno.QCode.Core.FileType.NYW, encoded };
			return new OptionAudioFileCollectionViewModel(fileTypes, global::Quaneno.QCode.ApplicationSetting.VoiceFileDirectory, project.VoiceFiles.Files);
		}
	}

	class NX1VoiceFileCommand : SectionCommand
	{
		public const string SectionName = "Voice File";

		/// <summary>
		/// Maps the optimizer level to the number written after i=; GetArgs writes Normal as a bare
		/// i instead of i=0.
		/// </summary>
		static Dictionary<NoiseFilterEqOptimizerType, string> EqOptimizer { get; } = new Dictionary<NoiseFilterEqOptimizerType, string>()
		{
			{ NoiseFilterEqOptimizerType.Extreme,   "-1" },
			{ NoiseFilterEqOptimizerType.Stronger,  "-2" },
			{ NoiseFilterEqOptimizerType.Strong,    "-3" },
			{ NoiseFilterEqOptimizerType.Normal,    "0" },
			{ NoiseFilterEqOptimizerType.Weak,      "1" },
			{ NoiseFilterEqOptimizerType.Weaker,    "2" },
			{ NoiseFilterEqOptimizerType.Weakest,   "3" }
		};
		
		/// <summary>
		/// Maps a factor to its argument text; a factor missing from this table makes the lookup in
		/// GetArgs throw KeyNotFoundException.
		/// </summary>
		static Dictionary<VoiceEncodingFactor, string> VoiceEncodingFactorToString { get; } = new Dictionary<VoiceEncodingFactor, string>()
		{
			// 6 Bits
			{ VoiceEncodingFactor.Factor16_PCM,		"PCM" },
			{ VoiceEncodingFactor.Factor15_16, "16" },
			{ VoiceEncodingFactor.Factor14_15, "15" },
			{ VoiceEncodingFactor.Factor13_14, "14" },
			{ VoiceEncodingFactor.Factor12_13, "13" },
			{ VoiceEncodingFactor.Factor11_12, "12" },
			{ VoiceEncodingFactor.Factor10_11, "11" },
			{ VoiceEncodingFactor.Factor9_10, "10" },
			{ VoiceEncodingFactor.Factor8_9, "9" },
			{ VoiceEncodingFactor.Factor7_8, "8" },
			{ VoiceEncodingFactor.Factor6_7, "7" },
			{ VoiceEncodingFactor.Factor5_6, "6" },
			{ VoiceEncodingFactor.Factor4_5, "5" },
			{ VoiceEncodingFactor.Factor3_4, "4" },
			{ VoiceEncodingFactor.Factor2_3, "3" },
			{ VoiceEncodingFactor.Factor1_2, "2" },
			{ VoiceEncodingFactor.Factor1_1, "1" },
			{ VoiceEncodingFactor.Factor0_0, "0" },
			// 5 Bits
			{ VoiceEncodingFactor.FactorM1_0, "-1" },
			// 4 Bits
			{ VoiceEncodingFactor.FactorM2_0, "-2" }
		};
        /// <summary>
        /// Accepting the NX1 dialog rewrites the section through the shared helper, with GetArgs
        /// building each row's arguments.
        /// </summary>
        public override void Run()
        {
            var vm = new NX1AudioFileCollectionViewModel(global::Quaneno.QCode.ApplicationSetting.VoiceFileDirectory, CurrentProject.VoiceFiles.Files);
            if (ShowDialog<NX1QCodeFileWindow>(vm))
                absVoiceFileCommand.ReplaceVoiceFileSection(CurrentProject, vm, GetArgs);
        }

        /// <summary>
        /// MTPSBCSF is written as algorithm=SBC2, ADPCM writes nothing and returns false, and any
        /// other algorithm is written by its description.
        /// </summary>
        private static bool GetAlgorithm(VoiceEncodingAlgorithm algorithm, out string arg)
        {
			if (algorithm == VoiceEncodingAlgorithm.MTPSBCSF)
			{
				arg="algorithm=SBC2";
				return true;
			}
			else if (algorithm == VoiceEncodingAlgorithm.ADPCM)
			{
				arg = String.Empty;
				return false;
			}
			else
			{
				arg = "algorithm=" + algorithm.GetDescription();
				return true;
			}            
        }
		/// <summary>
		/// Builds the row's arguments in a fixed order: algorithm, bandwidth, factor, noise filter,
		/// then the split, mark and loop flags. For example, an ADPCM row that is not subband, with
		/// Factor5_6, noise filter on at Normal and split on, gives 6, i and s; empty strings for
		/// mark and loop are also passed to AddArg.
		/// </summary>
		private string[] GetArgs(NX1AudioFileViewModel vm)
		{
			var args = new List<string>();
            if(GetAlgorithm(vm.Algorithm.Value, out string algorithm))
            {
                LayoutManager.AddArg(args, algorithm);
            }

            // Only subband algorithms carry a bandwidth, written as the integer value of its enum.
            if (vm.Algorithm.IsSubband)
                LayoutManager.AddArg(args, $"bandwidth={(int)vm.BandWidth.Value}");

			// SBC and MTPSBCSC take no factor argument; every other algorithm writes its factor
			// from VoiceEncodingFactorToString.
			switch (vm.Algorithm.Value)
			{
				case VoiceEncodingAlgorithm.SBC:
				case VoiceEncodingAlgorithm.MTPSBCSC:
					break;
				default:
					LayoutManager.AddArg(args, VoiceEncodingFactorToString[vm.Factor.Value]);
					break;
			}

            if (vm.NoiseFilter.Value)
            {
                // Normal is written as a bare i and any other level as i= followed by its
                // EqOptimizer number; for example, Weak gives i=1.
                var noiseFilterOptimize = vm.Optimizer.SelectedItem.Value == NoiseFilterEqOptimizerType.Normal ? $"i" : $"i={EqOptimizer[vm.Optimizer.SelectedItem.Value]}";
                LayoutManager.AddArg(args, noiseFilterOptimize);
            }
            if (!vm.NoiseFilter.Value)
				LayoutManager.AddArg(args, $"ni");
			// Split, mark and loop pass an empty string when they are off.
			LayoutManager.AddArg(args, vm.Split.Value ? $"s" : String.Empty);
            LayoutManager.AddArg(args, vm.Mark.Value ? $"m" : String.Empty);
			LayoutManager.AddArg(args, vm.Loop.Value ? $"loop" : String.Empty);
			
            return args.ToArray();
		}
	}
	class NY4VoiceFileCommand : absVoiceFileCommand
	{
		public override void Run()
		{
			// NY4 rows keep their encode options in a dictionary, which CreateArgs turns into
			// arguments.
			var vm = CreateOptionViewModel(CurrentProject, global::Quaneno.QCode.Core.FileType.V4X);
			if (ShowDialog<NY4QCodeFileWindow>(vm))
				ReplaceVoiceFileSection(CurrentProject, vm, item => CreateArgs(item.Options));
		}

		/// <summary>
		/// Converts options to argument string.
		/// </summary>
		/// <param name="args">The argument options to convert.</param>
		/// <returns>The converted argument string.</returns>
		public static string[] CreateArgs(Dictionary<string, Object> args)
		{			
			// Reads the options by key in the order factor, frame size, noise filter, split, mark;
			// an option that is absent or of an unexpected type adds nothing.
			var list = new List<string>();
			VoiceEncodingFactor factor;
			NY4VoiceFrameSize frameSize;
			bool noiseFilter;
			NoiseFilterEqOptimizerType optimize;
			bool split;
			bool mark;
            object optionValue;

			if (args.ContainsKey("FACTOR"))
			{
				optionValue = args["FACTOR"];
				if(optionValue is VoiceEncodingFactor)
				{
					factor = (VoiceEncodingFactor)optionValue;
					// PCM is written by name and other factors by integer value, as the visitor reads them.
					LayoutManager.AddArg(list, factor == VoiceEncodingFactor.PCM ? "PCM" : String.Format("{0}", (int)factor));
				}
			}
			if (args.ContainsKey("FRAMESIZE"))
			{
				optionValue = args["FRAMESIZE"];
				if(optionValue is NY4VoiceFrameSize)
				{
					frameSize = (NY4VoiceFrameSize)optionValue;
					// Long frames are written as fl and any other size as fs.
					LayoutManager.AddArg(list, frameSize == NY4VoiceFrameSize.Long ? "fl" : "fs");
				}
			}
			if (args.ContainsKey("NOISEFILTER"))
			{
				optionValue = args["NOISEFILTER"];
				if(optionValue is bool)
				{
					noiseFilter = (bool)optionValue;
			
					// The noise filter is written only when OPTIMIZER is also present with the
					// right type; GetNoiseFilterAndOptimise then combines both into one argument.
					if (args.ContainsKey("OPTIMIZER"))
					{
						optionValue = args["OPTIMIZER"];
						if(optionValue is NoiseFilterEqOptimizerType)
						{
							optimize = (NoiseFilterEqOptimizerType)optionValue;
							LayoutManager.AddArg(list, GetNoiseFilterAndOptimise(noiseFilter, optimize));
						}
					}
				}
			}
			if (args.ContainsKey("SPLIT"))
			{
				optionValue = args["SPLIT"];
				if(optionValue is bool)
				{
					split = (bool)optionValue;
					// A false split or mark passes null to AddArg.
					LayoutManager.AddArg(list, split ? "s" : null);
				}
			}
			if (args.ContainsKey("MARK"))
			{
				optionValue = args["MARK"];
				if(optionValue is bool)
				{
					mark = (bool)optionValue;
					LayoutManager.AddArg(list, mark ? "m" : null);
				}
			}
			return list.ToArray();
		}
	}

	class IxbeZoVoiceFileCommand : absVoiceFileCommand
	{
		/// <summary>
		/// The IxbeZo chips are of the NY5 family and share its dialog.
		/// </summary>
		public override void Run()
		{
			var vm = new IxbeZoAudioFileCollectionViewModel(global::Quaneno.QCode.ApplicationSetting.VoiceFileDirectory, CurrentProject.VoiceFiles.Files);
			// Rows are IxbeZo view models, so the arguments come straight from their factor, split
			// and mark fields.
			if (ShowDialog<NY5QCodeFileWindow>(vm))
				ReplaceVoiceFileSection(CurrentProject, vm, CreateArgs);
		}

		/// <summary>
		/// For example, a factor whose integer value is 5, with split on and mark off, gives 5 and
		/// s, and null is passed for mark.
		/// </summary>
		private string[] CreateArgs(IxbeZoAudioFileViewModel vm)
		{
			var args = new List<string>();
			var arg = vm.Factor.Value == VoiceEncodingFactor.PCM ? "PCM" : String.Format("{0}", (int)vm.Factor.Value);
			LayoutManager.AddArg(args, arg);
			LayoutManager.AddArg(args, vm.Split.Value ? "s" : null);
			LayoutManager.AddArg(args, vm.Mark.Value ? "m" : null);
			return args.ToArray();
		}
	}

	/// <summary>
	/// Represents as Command to show VoiceFileWindow.
	/// </summary>
	class NY5VoiceFileCommand : absVoiceFileCommand
	{
		/// <summary>
		/// A file that names no factor is written as PCM, as on the IxbeZo rows.
		/// </summary>
		public override void Run()
		{
			// Split and mark count only when present as true bools; any other value reads as
			// false.
			var vm = CreateOptionViewModel(CurrentProject, global::Quaneno.QCode.Core.FileType.V5X);
			if (ShowDialog<NY5QCodeFileWindow>(vm))
				ReplaceVoiceFileSection(CurrentProject, vm, item => CreateArgs(
					item.Options.TryGetValue(global::Quaneno.QCode.Core.EncodableFile.FACTOR, out var factor) && factor is VoiceEncodingFactor value ? value : VoiceEncodingFactor.PCM,
					item.Options.TryGetValue(global::Quaneno.QCode.Core.EncodableFile.SPLIT, out var split) && split is bool s && s,
					item.Options.TryGetValue(global::Quaneno.QCode.Core.EncodableFile.MARK, out var mark) && mark is bool m && m));
		}

		/// <summary>
		/// Converts options to argument string.
		/// </summary>
		/// <param name="factor">Coding factor.</param>
		/// <param name="split">For split files or not.</param>
		/// <param name="mark">For mark files or not.</param>
		/// <returns>The converted argument string.</returns>
		public static string[] CreateArgs(VoiceEncodingFactor factor, bool split, bool mark)
		{
			var args = new List<string>();			
			// For example, PCM with split on gives PCM and s, and null is passed for mark.
			var arg = factor == VoiceEncodingFactor.PCM ? "PCM" : String.Format("{0}", (int)factor);
			LayoutManager.AddArg(args, arg);
			LayoutManager.AddArg(args, split ? "s" : null);
			LayoutManager.AddArg(args, mark ? "m" : null);
			return args.ToArray();
		}
	}

	class NY6VoiceFileCommand : absVoiceFileCommand
	{
		public override void Run()
		{
			var vm = CreateOptionViewModel(CurrentProject, global::Quaneno.QCode.Core.FileType.V6X);
			if (ShowDialog<NY6QCodeFileWindow>(vm))
				ReplaceVoiceFileSection(CurrentProject, vm, item => CreateArgs(item.Options));
		}

		/// <summary>
		/// Converts options to argument string.
		/// </summary>
		/// <param name="args">The argument options to convert.</param>
		/// <returns>The converted argument string.</returns>
		public static string[] CreateArgs(Dictionary<string, Object> args)
		{			
			// NY6 rows take only factor, noise filter and split; frame size and mark options are
			// ignored.
			var list = new List<string>();
			VoiceEncodingFactor factor;
			bool noiseFilter;
			NoiseFilterEqOptimizerType optimize;
			bool split;
            object optionValue;

			if (args.ContainsKey("FACTOR"))
			{
				optionValue = args["FACTOR"];
				if(optionValue is VoiceEncodingFactor)
				{
					factor = (VoiceEncodingFactor)optionValue;
					// Written by its description (PCM, ADPCM4, ADPCM5), as the visitor reads it; ToString
					// may give another name that shares the value.
					LayoutManager.AddArg(list, factor.GetDescription());
				}
			}
			if (args.ContainsKey("NOISEFILTER"))
			{
				optionValue = args["NOISEFILTER"];
				if(optionValue is bool)
				{
					noiseFilter = (bool)optionValue;
			
					if (args.ContainsKey("OPTIMIZER"))
					{
						optionValue = args["OPTIMIZER"];
						if(optionValue is NoiseFilterEqOptimizerType)
						{
							optimize = (NoiseFilterEqOptimizerType)optionValue;
							LayoutManager.AddArg(list, GetNoiseFilterAndOptimise(noiseFilter, optimize));
						}
					}
				}
			}
			if (args.ContainsKey("SPLIT"))
			{
				optionValue = args["SPLIT"];
				if(optionValue is bool)
				{
					split = (bool)optionValue;
					LayoutManager.AddArg(list, split ? "s" : null);
				}
			}
			return list.ToArray();
		}
	}

	class NY7VoiceFileCommand : absVoiceFileCommand
	{
		public override void Run()
		{
			// Uses the same scheme as NY6, with the NY7 dialog and V7X as the encoded file type.
			var vm = CreateOptionViewModel(CurrentProject, global::Quaneno.QCode.Core.FileType.V7X);
			if (ShowDialog<NY7QCodeFileWindow>(vm))
				ReplaceVoiceFileSection(CurrentProject, vm, item => CreateArgs(item.Options));
		}

		/// <summary>
		/// Converts options to argument string.
		/// </summary>
		/// <param name="options">The argument options to convert.</param>
		/// <returns>The converted argument string.</returns>
		public static string[] CreateArgs(Dictionary<string, Object> options)
		{
			var args = new List<string>();			
			VoiceEncodingFactor factor;
			bool noiseFilter;
			NoiseFilterEqOptimizerType optimize;
			bool split;
            object optionValue;

			if (options.ContainsKey("FACTOR"))
			{
				optionValue = options["FACTOR"];
				if(optionValue is VoiceEncodingFactor)
				{
					factor = (VoiceEncodingFactor)optionValue;
					// Factor14_15 passes null to AddArg instead of its description; every other
					// factor is written by its description.
					LayoutManager.AddArg(args, factor == VoiceEncodingFactor.Factor14_15 ? null : factor.GetDescription());
				}
			}
			if (options.ContainsKey("NOISEFILTER"))
			{
				optionValue = options["NOISEFILTER"];
				if(optionValue is bool)
				{
					noiseFilter = (bool)optionValue;
					
					if (options.ContainsKey("OPTIMIZER"))
					{
						optionValue = options["OPTIMIZER"];
						if(optionValue is NoiseFilterEqOptimizerType)
						{
							optimize = (NoiseFilterEqOptimizerType)optionValue;
							LayoutManager.AddArg(args, GetNoiseFilterAndOptimise(noiseFilter, optimize));
						}
					}
				}
			}
			if (options.ContainsKey("SPLIT"))
			{
				optionValue = options["SPLIT"];
				if(optionValue is bool)
				{
					split = (bool)optionValue;
					LayoutManager.AddArg(args, split ? "s" : null);
				}
			}
			return args.ToArray();
		}
	}
}
