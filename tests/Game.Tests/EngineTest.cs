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

	/// <summary>
	/// A chicken read from its &lt;chicken&gt; XML.
	/// </summary>
	protected static Chicken Read(string a_xml)
	{
		Chicken chicken = new Chicken(false);
		chicken.SetFromXmlNode(MEData.LoadXML(a_xml).DocumentElement);
		return chicken;
	}
}
