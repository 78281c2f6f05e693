/*
 * Draws debug arrows and axis crosses through Debug.DrawRay, in default-color, chosen-color or
 * timed variants. Each arrow is a shaft from pos to pos plus direction, with two short head lines
 * at the tip.
 */
using UnityEngine;

public static class SDebugDraw
{
    public static void Vector(Vector3 pos, Vector3 direction)
    {
        Debug.DrawRay(pos, direction);

        // Rotating forward by 200 and 160 degrees about the up axis, then applying the look
        // rotation, gives unit vectors that point back along direction, 20 degrees to either side,
        // and these form the arrowhead.
        Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 200 + 0, 0) * new Vector3(0, 0, 1);
        Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 160 + 0 , 0) * new Vector3(0, 0, 1);
        // The head lines start at the shaft tip and are 0.25 units long, whatever the shaft
        // length.
        Debug.DrawRay(pos + direction, left * 0.25f);
        Debug.DrawRay(pos + direction, right * 0.25f);
    }

    public static void Vector(Vector3 pos, Vector3 direction, Color color)
    {
        // A zero direction has no look rotation, so nothing is drawn.
        if (direction.magnitude == 0)
            return;

        Debug.DrawRay(pos, direction, color);

        Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 200 + 0, 0) * new Vector3(0, 0, 1);
        Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 160 + 0, 0) * new Vector3(0, 0, 1);
        Debug.DrawRay(pos + direction, left * 0.25f, color);
        Debug.DrawRay(pos + direction, right * 0.25f, color);
    }

    public static void Vector(Vector3 pos, Vector3 direction, Color color,float _time_showing)
    {
        if (direction.magnitude == 0)
            return;

        // _time_showing is how many seconds the lines stay visible.
        Debug.DrawRay(pos, direction, color, _time_showing);

        Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 200 + 0, 0) * new Vector3(0, 0, 1);
        Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(0, 160 + 0, 0) * new Vector3(0, 0, 1);
        Debug.DrawRay(pos + direction, left * 0.25f, color, _time_showing);
        Debug.DrawRay(pos + direction, right * 0.25f, color, _time_showing);
    }

    public static void Point(Vector3 _point)
    {
        // Each axis gets a 0.2 unit segment that starts 0.1 before the point, so the cross is
        // centered on it.
        Debug.DrawRay(_point + new Vector3(-0.1f, 0, 0), new Vector3(0.2f, 0, 0),Color.red);
        Debug.DrawRay(_point + new Vector3(0, -0.1f, 0), new Vector3(0, 0.2f, 0),Color.red);
        Debug.DrawRay(_point + new Vector3(0, 0, -0.1f), new Vector3(0, 0, 0.2f),Color.red);
    }
    public static void Point(Vector3 _point,Color _color)
    {
        Debug.DrawRay(_point + new Vector3(-0.1f, 0, 0), new Vector3(0.2f, 0, 0),_color);
        Debug.DrawRay(_point + new Vector3(0, -0.1f, 0), new Vector3(0, 0.2f, 0),_color);
        Debug.DrawRay(_point + new Vector3(0, 0, -0.1f), new Vector3(0, 0, 0.2f),_color);
    }

    public static void Point(Vector3 _point, Color _color,float _time_showing)
    {
        Debug.DrawRay(_point + new Vector3(-0.1f, 0, 0), new Vector3(0.2f, 0, 0), _color, _time_showing);
        Debug.DrawRay(_point + new Vector3(0, -0.1f, 0), new Vector3(0, 0.2f, 0), _color, _time_showing);
        Debug.DrawRay(_point + new Vector3(0, 0, -0.1f), new Vector3(0, 0, 0.2f), _color, _time_showing);
    }

}
