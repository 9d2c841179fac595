using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts on an empty scene of the engine stand-in.
/// </summary>
public abstract class EngineTest
{
	protected EngineTest()
	{
		UnityEngine.Engine.Reset();
	}
}
