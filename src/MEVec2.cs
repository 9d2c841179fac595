/*
 * Integer 2D grid coordinate whose direction properties return neighbouring cells, with y growing
 * upward.
 */
using UnityEngine;

[System.Serializable]
public struct MEVec2
{
    public int x;
    public int y;
 
    public MEVec2(int a_x, int a_y)
    {
        x = a_x;
        y = a_y;
    }
 
    public int Magnitude
    {
        get
        {
            // Truncated toward zero: (3,4) gives 5, but (1,1) gives 1 from about 1.41.
            return (int)Mathf.Sqrt(x*x + y*y);
        }
    }
 
    public Vector2 ToVector2()
    {
        return new Vector2(x, y);
    }
 
    // Directions
 
    public MEVec2 Up
    {
        get
        {
            return new MEVec2(x, y+1);
        }
    }
 
    public MEVec2 Down
    {
        get
        {
            return new MEVec2(x, y-1);
        }
    }
 
    public MEVec2 Left
    {
        get
        {
            return new MEVec2(x-1, y);
        }
    }
 
    public MEVec2 Right
    {
        get
        {
            return new MEVec2(x+1, y);
        }
    }
 
    public override string ToString()
    {
        // Joined with a dot, so (3,-4) prints as 3.-4.
        return x + "." + y;
    }
}
///////////////////////////////////////////////////////////////////////////////////////////////
