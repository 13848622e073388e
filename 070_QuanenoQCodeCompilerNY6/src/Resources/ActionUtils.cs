/*
 * Extension helpers for QCodeActionFile: one wraps the user file that the build environment finds
 * under the file's name as a SingleVioResource, and the other builds a VixConvertConfig from the
 * program's ActionFrameRate and Timebase options.
 */
using Quaneno.QCode.Compiler.Resources;
using Quaneno.QCode.Compiler.Model;
using Quaneno.QCode.Compiler.NY6.Model;
using Quaneno.Resources;

namespace Quaneno.QCode.Compiler.NY6.Resources
{
	static class ActionUtils
	{
		public static Quaneno.Resources.Resource GetResource (this QCodeActionFile file, BuildEnvironment context)
		{
			return new SingleVioResource (context.FindUserFile (file.FileName));
		}

		public static ResourceConvertConfig GetConvertConfig(this QCodeActionFile file, IQCodeProgram p)
		{
			// p must be a QCodeProgram, because the as-cast gives null for any other
			// implementation.
			var prog = p as QCodeProgram;
			int res = prog.Option.ActionFrameRate;
			int ticVal = prog.Option.Timebase;
			return new VixConvertConfig () { Resolution = res, Timebase = ticVal };
		}
	}
}
