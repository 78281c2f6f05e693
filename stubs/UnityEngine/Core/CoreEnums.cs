// Stand-in for the small enums that Transform and GameObject take: Space and PrimitiveType.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }

    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }
}
