/*
 * A statistics event that supplies its parameters as string pairs.
 */
using System.Collections.Generic;

namespace IxleNor.Statistics.Google.Base
{
	public interface IGSEvent
	{
		Dictionary<string, string> GetParameters();
	}
}
