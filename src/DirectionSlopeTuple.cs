using System.Collections.Generic;

// A combination of a turn direction and a slope; each one stands for one kind of road tile
public struct DirectionSlopeTuple
{
    public readonly Directions Direction;
    public readonly Slopes Slope;

    public DirectionSlopeTuple(Directions direction, Slopes slope)
    {
        Direction = direction;
        Slope = slope;

        // Every tuple registers itself, so random tiles can be picked from this list
        if (Data.DirectionSlopeTuples == null)
        {
            Data.DirectionSlopeTuples = new List<DirectionSlopeTuple>();
        }

        if (direction != Directions.Test && slope != Slopes.Test)
        {
            Data.DirectionSlopeTuples.Add(this);
        }
    }

    public override int GetHashCode()
    {
        return Direction.GetHashCode() ^ Slope.GetHashCode();
    }

    // Example: SmallLeftFlat
    public override string ToString()
    {
        return Direction.ToString() + Slope.ToString();
    }

    public static bool operator ==(DirectionSlopeTuple x, DirectionSlopeTuple y)
    {
        return x.Direction == y.Direction && x.Slope == y.Slope;
    }

    public static bool operator !=(DirectionSlopeTuple x, DirectionSlopeTuple y)
    {
        return x.Direction != y.Direction || x.Slope != y.Slope;
    }
}
