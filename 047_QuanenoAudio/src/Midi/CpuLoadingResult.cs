/*
 * Pairs a peak CPU loading value with its per-point AmplitudeNode details, both fixed at
 * construction.
 */
using Quaneno.Audio.Idb2;
using System.Collections.Generic;

namespace Quaneno.Audio.Midi
{
	public class CpuLoadingResult
	{
		public CpuLoadingResult(double maxCpuLoading, List<AmplitudeNode> cpuLoadingDetails)
		{
			MaxCpuLoading = maxCpuLoading;
			Details = cpuLoadingDetails;
		}

		public double MaxCpuLoading { get; }
		public List<AmplitudeNode> Details { get; }
	}
}
