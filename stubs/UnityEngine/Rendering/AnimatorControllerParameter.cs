// Stand-in for UnityEngine.AnimatorControllerParameter and AnimatorControllerParameterType: a parameter
// of an animator controller (name and type; Unity's type values).
namespace UnityEngine
{
    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; } = "";

        public AnimatorControllerParameterType type { get; set; }
    }
}
