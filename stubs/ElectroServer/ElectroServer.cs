// Stand-in for the ElectroServer 5 client API (Electrotank.Electroserver5.Api): ElectroServer, the client object holding the engine.
using Electrotank.Electroserver5.Core;

namespace Electrotank.Electroserver5.Api
{
	/// <summary>The client: one engine, which holds the connection.</summary>
	public class ElectroServer
	{
		private readonly EsEngine m_engine = new EsEngine();

		public EsEngine Engine
		{
			get { return m_engine; }
		}
	}
}
