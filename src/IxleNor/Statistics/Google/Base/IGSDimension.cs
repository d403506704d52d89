/*
 * A statistics dimension that supplies its parameters as string pairs.
 */
using System.Collections.Generic;

namespace IxleNor.Statistics.Google.Base
{
	public interface IGSDimension
	{
		Dictionary<string, string> GetParameters();
	}
}
