/*
 * Declares an empty mapper class whose only member is a constructor that does nothing.
 */
using Electrotank.Electroserver5.Api;
using Electrotank.Electroserver5.Core;
using com.branevia.ballistic.network.mapping;

namespace com.branevia.ballistic.network.mapping
{
	public class ElectroServerEventMapper
	{
		public ElectroServerEventMapper()
		{
		}
	}
}
