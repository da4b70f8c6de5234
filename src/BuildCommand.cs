/*
 * Holds one shape-building instruction as a tagged record. Type 1 uses radius and the two angles,
 * type 2 the two radii and angle, and type 3 the two points, while the other fields keep stale
 * values. Each Assign method sets the tag and returns this for chaining.
 */
using UnityEngine;

public class BuildCommand
{
    public int type;
    public float radius;
    public float angle1;
    public float angle2;
    public float radius1;
    public float radius2;
    public float angle;
    public Vector2 point1;
    public Vector2 point2;

    public BuildCommand AssignLerp(float radius_, float angle1_, float angle2_)
    {
        type = 1;
        radius = radius_;
        angle1 = angle1_;
        angle2 = angle2_;
        return this;
    }

    public BuildCommand AssignBlock(float radius1_, float radius2_, float angle_)
    {
        type = 2;
        radius1 = radius1_;
        radius2 = radius2_;
        angle = angle_;
        return this;
    }

    public BuildCommand AssignSegment(Vector2 point1_, Vector2 point2_)
    {
        type = 3;
        point1 = point1_;
        point2 = point2_;
        return this;
    }

    public BuildCommand AssignRSegment(Vector2 point1_, Vector2 point2_)
    {
        // Also type 3, but each point has its x and y swapped, so (1, 2) is stored as (2, 1).
        type = 3;
        point1 = new Vector2(point1_.y, point1_.x);
        point2 = new Vector2(point2_.y, point2_.x);
        return this;
    }
}
