/*
 * Checks MEVec2's magnitude, neighbour cells, string form and conversion, along with MEMaths'
 * rectangle and plane helpers, all with hand-computed values.
 */
using UnityEngine;
using Xunit;

public class RulesTests : EngineTest
{
	[Fact]
	public void MEVec2AndMEMaths()
	{
		// A 3-4-5 triangle gives a magnitude of 5.
		MEVec2 v = new MEVec2(3, 4);
		Assert.Equal(5, v.Magnitude);
		// Up adds 1 to y (3,4 to 3,5), Down subtracts it, and Left and Right change x. Each prints
		// as "x.y".
		Assert.Equal("3.5", v.Up.ToString());
		Assert.Equal("3.3", v.Down.ToString());
		Assert.Equal("2.4", v.Left.ToString());
		Assert.Equal("4.4", v.Right.ToString());
		Assert.Equal(new Vector2(3, 4), v.ToVector2());

		// (1,2) moved by (2,3) gives (3,5).
		Rect moved = MEMaths.RectMove(new Rect(1, 2, 10, 10), new Vector2(2, 3));
		Assert.Equal(new Vector2(3, 5), MEMaths.RectPosition(moved));
		Vector3 up = new Vector3(0, 1, 0);
		// For the plane through y=1, the point at y=4 lies 3 above it and projects to (5,1,2). A
		// doubled normal yields the same projection.
		Assert.Equal(3f, MEMaths.SignedDistancePlanePoint(up, new Vector3(0, 1, 0), new Vector3(5, 4, 2)));
		Assert.Equal(new Vector3(5, 1, 2), MEMaths.ProjectPointOnPlane(up, new Vector3(0, 1, 0), new Vector3(5, 4, 2)));
		Assert.Equal(new Vector3(5, 1, 2), MEMaths.ProjectPointOnPlane(up * 2, new Vector3(0, 1, 0), new Vector3(5, 4, 2)));
		// Rescales (0,0,5) to length 2 along the same direction.
		Assert.Equal(new Vector3(0, 0, 2), MEMaths.SetVectorLength(new Vector3(0, 0, 5), 2));
	}
}
