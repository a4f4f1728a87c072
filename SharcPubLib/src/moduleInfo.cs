/*
 * Profiling record for one module: its name, growth factor, cycle counts and memory figures.
 */
using System.Runtime.CompilerServices;

namespace SharcPubLib
{
	public class moduleInfo
	{

		public string moduleName;

		public long moduleGrowth;

		public BaseSharcProfile.cycleInfo cycleCount;

		public BaseSharcProfile.memInfo oMemInfo;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public moduleInfo()
		{
			this.moduleName = string.Empty;
			// Growth defaults to 1 here; the two-argument form leaves cycleCount and oMemInfo at
			// their default values.
			this.moduleGrowth = 1L;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public moduleInfo(string name, long growth)
		{
			this.moduleName = name;
			this.moduleGrowth = growth;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public moduleInfo(string name, long growth, BaseSharcProfile.cycleInfo cycleC, BaseSharcProfile.memInfo mem)
		{
			this.moduleName = name;
			this.moduleGrowth = growth;
			this.cycleCount = cycleC;
			this.oMemInfo = mem;
		}
	}
}
