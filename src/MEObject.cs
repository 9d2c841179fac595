/// <summary>
/// An object that knows when it becomes (or stops being) MEMenu's target object.
/// </summary>
public interface MEObject
{
	void SetTargetObject(bool a_isTarget);
}
