/*
 * Runs sixteen information-gathering passes over the build before control data is encoded. Every
 * pass is built from the build environment's service provider, and LabelInfoCollector and
 * StepResolve also receive the error collector. The passes run one after another in a fixed order.
 * Overall progress moves forward one step each time a pass reports that it has finished.
 */
using Quaneno.QCode.Compiler.VALRATRA.InfoCollector.impls;
using Quaneno.QCode.Compiler.VALRATRA.Model;
using Quaneno.QCode.Compiler.VALRATRA.Services;

namespace Quaneno.QCode.Compiler.VALRATRA.InfoCollector
{
	/// <summary>
	/// 情報収集ルーチン
	/// </summary>
	internal class NY7InfoCollector
	{
		/// <summary>
		/// Build environment whose ServiceProvider is handed to every pass.
		/// </summary>
		private readonly BuildEnvironment context;
		/// <summary>
		/// Error collector that only LabelInfoCollector and StepResolve receive; the other passes
		/// get just the provider.
		/// </summary>
		private readonly IErrorCollect ec;

		public NY7InfoCollector( IErrorCollect ec, BuildEnvironment context ) {
			this.context = context;
			this.ec = ec;
		}

		/// <summary>
		/// 制御データ作成前に、情報の解析登録をする
		/// </summary>
		public void CollectInfoBeforeEncode( QCodeProgram prog, Quaneno.Core.IProgressHandler progress ) {
			var provider = context.ServiceProvider;
			var progcfg = provider.GetService<IProgramConfig>();

			// Each pass is a new instance and runs exactly once, in the order of this array.
			var tasks = new IProgramInfoCollector[] {
	            new ExpandLoopSteps( provider ),
	            new SplitConditionalStatements( provider ),
				new LabelInfoCollector(ec, provider),
				new AssignElementId( provider ),
				new ActionInfoCollector( provider ),
				new StepResolve(ec, provider),
                new OutputStateInfoCollector(provider),
                new SeparateSwitchMacros(provider),
                new StepInfoCollector(provider),
                new NoteOnStateInfoCollector(provider),
                new IrReceiveInfoCollector(provider),
				new SubroutineInfoCollector(provider),
                new SpecialAdjustmentRules(provider),
				new MacroInfoCollector(provider),
				new SentenceInfoCollectTask(provider),
				new ProgramConfigInfoCollector(provider),
			};
			// Overall progress is divided into one unit per pass, sixteen units here.
			var overall = new Quaneno.Core.IncrementProgressHandler( progress, tasks.Length );
			foreach ( var task in tasks ) {
				// The pass's own handler is replaced before it runs. Only a report of exactly 100
				// moves the overall count by one, so a pass that reports 40 and then 100 adds one
				// unit, and a pass that never reaches 100 adds none.
				task.ProgressHandler = new Quaneno.Core.RelayProgressHandler( ( percent, o ) => {
					if ( percent == 100 ) {
						overall.ProgressChange( 1 );
					}
				} );
				task.CollectInfo();
			}
		}
	}
}
