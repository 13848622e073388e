/*
 * Declares a single lookup that classifies a name as one StepTargetType value.
 */
using Quaneno.Core;
using Quaneno.QCode.Compiler.NY45.Model;
using Quaneno.QCode.Compiler.NY45.Model.Paths;
using System.Diagnostics.Contracts;

namespace Quaneno.QCode.Compiler.NY45.Services
{
	internal interface IStepTargetTypeService
	{
		StepTargetType GetTargetType(string name);
	}
}
