/*
 * A wandering point with a unique id and a 2D position inside ±250 by ±300. The constructor picks
 * a random spot. Each UpdatePosition jumps by a random multiple of 15 on each axis, or steps 30
 * units toward the origin if the jump would leave the area.
 */
using UnityEngine;

public class PointData
{
    const int AREA = 50;
    const int AREA_MOVE = 15;
    const int AREA_WIDTH = 250;
    const int AREA_HEIGHT = 300;

    /// <summary>
    /// Shared across all instances, so each new point gets the next id, starting at 1.
    /// </summary>
    private static int incrementedId = 0;

    public int Id { get; private set; }
    public Vector2 Position { get; private set; }

    public PointData()
    {
        this.Id = ++PointData.incrementedId;
        this.Position = new Vector2(
            UnityEngine.Random.Range(-1, 1f) * AREA_WIDTH,
            UnityEngine.Random.Range(-1, 1f) * AREA_HEIGHT
            );
    }

    public void UpdatePosition()
    {
        Vector3 distPosition =
            this.Position +
            new Vector2(UnityEngine.Random.Range(-5, 6) * AREA_MOVE, UnityEngine.Random.Range(-5, 6) * AREA_MOVE);

        if (Mathf.Abs(distPosition.x) > AREA_WIDTH ||
            Mathf.Abs(distPosition.y) > AREA_HEIGHT)
        {
            // Example: from (240, 0), a +75 x jump to 315 is out of range, so the point moves to
            // (210, 0).
            distPosition = this.Position - this.Position.normalized * 30f;
        }

        this.Position = distPosition;
    }
}
