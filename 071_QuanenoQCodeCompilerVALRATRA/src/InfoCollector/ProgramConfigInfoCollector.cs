/*
 * Adds derived play-with-wait flags to the program configuration. There are three channels (BG1,
 * BG2 and FG) and three play flags (action, melody and voice). For each pair, the matching flag
 * ending in S is set when the play flag is set and at least one of that channel's four wait flags
 * is set. CollectInfo gets the config from the service provider and applies the action, melody and
 * voice groups in turn. This code only sets flags and never clears them.
 */
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;
using System;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector
{
	internal class ProgramConfigInfoCollector : IProgramInfoCollector
	{
		System.IServiceProvider provider;

		public Quaneno.Core.IProgressHandler ProgressHandler { get; set; }
		public ProgramConfigInfoCollector( System.IServiceProvider provider ) {
			this.provider = provider;
		}
		public void CollectInfo() {
			var config = provider.GetService<IProgramConfig>();
			action( config );
			melody( config );
			voice( config );
		}

		/// <summary>
		/// A channel's four wait flags are shared by its action, melody and voice checks.
		/// </summary>
		private static readonly ConfigId[] bg1Waits = new ConfigId[] {
			ConfigId.BG1_WAITA_N, ConfigId.BG1_WAITD_N, ConfigId.BG1_WAITM_N, ConfigId.BG1_WAITV_N
		};
		private static readonly ConfigId[] bg2Waits = new ConfigId[] {
			ConfigId.BG2_WAITA_N, ConfigId.BG2_WAITD_N, ConfigId.BG2_WAITM_N, ConfigId.BG2_WAITV_N
		};
		private static readonly ConfigId[] fgWaits = new ConfigId[] {
			ConfigId.FG_WAITA_N, ConfigId.FG_WAITD_N, ConfigId.FG_WAITM_N, ConfigId.FG_WAITV_N
		};

		/// <summary>
		/// Wrapping play in a one-element array makes IsAnySet test a single flag. For example,
		/// BG1_PLAYM together with BG1_WAITV_N gives BG1_PLAYMS, while BG1_PLAYM alone sets
		/// nothing.
		/// </summary>
		private static void setWhenWaited( IProgramConfig config, ConfigId play, ConfigId[] waits, ConfigId playWithWait ) {
			if ( config.IsAnySet( new ConfigId[] { play } ) && config.IsAnySet( waits ) ) {
				config.Set( playWithWait );
			}
		}

		private void action( IProgramConfig config ) {
			setWhenWaited( config, ConfigId.BG1_PLAYA, bg1Waits, ConfigId.BG1_PLAYAS );
			setWhenWaited( config, ConfigId.BG2_PLAYA, bg2Waits, ConfigId.BG2_PLAYAS );
			setWhenWaited( config, ConfigId.FG_PLAYA, fgWaits, ConfigId.FG_PLAYAS );
		}
		private void melody( IProgramConfig config ) {
			setWhenWaited( config, ConfigId.BG1_PLAYM, bg1Waits, ConfigId.BG1_PLAYMS );
			setWhenWaited( config, ConfigId.BG2_PLAYM, bg2Waits, ConfigId.BG2_PLAYMS );
			setWhenWaited( config, ConfigId.FG_PLAYM, fgWaits, ConfigId.FG_PLAYMS );
		}
		private void voice( IProgramConfig config ) {
			setWhenWaited( config, ConfigId.BG1_PLAYV, bg1Waits, ConfigId.BG1_PLAYVS );
			setWhenWaited( config, ConfigId.BG2_PLAYV, bg2Waits, ConfigId.BG2_PLAYVS );
			setWhenWaited( config, ConfigId.FG_PLAYV, fgWaits, ConfigId.FG_PLAYVS );
		}
	}
}
