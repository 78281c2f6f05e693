// Stand-in for UnityEngine.RuntimeAnimatorController: an animator controller asset. It holds what the
// editor would have given it: its layers (at least "Base Layer"), declared parameters, clips and the
// base layer's default state. A blank one (a Resources placeholder) has the base layer only, with an
// unnamed default state. No state machine runs.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal string[] layers = { "Base Layer" };
        internal AnimatorControllerParameter[] declared = new AnimatorControllerParameter[0];
        internal AnimationClip[] clips = new AnimationClip[0];
        internal string default_state = "";

        protected RuntimeAnimatorController() { }

        public AnimationClip[] animationClips { get { return (AnimationClip[])clips.Clone(); } }

        /// <summary>
        /// Non-Unity, for the host: a controller with the given layers (the first is the base layer),
        /// parameters, clips (name and length in seconds) and the base layer's default state, as the
        /// editor would have built it.
        /// </summary>
        public static RuntimeAnimatorController Create(string _name, IEnumerable<string> _layers, IEnumerable<AnimatorControllerParameter> _parameters, IEnumerable<KeyValuePair<string, float>> _clips, string _defaultState = "")
        {
            RuntimeAnimatorController c = new RuntimeAnimatorController();
            c.name = _name ?? "";
            c.default_state = _defaultState ?? "";
            string[] l = _layers == null ? new string[0] : _layers.ToArray();
            if (l.Length > 0) c.layers = l;
            if (_parameters != null) c.declared = _parameters.ToArray();
            if (_clips != null)
            {
                c.clips = _clips.Select(p =>
                {
                    AnimationClip clip = new AnimationClip();
                    clip.name = p.Key;
                    clip.length = p.Value;
                    return clip;
                }).ToArray();
            }
            return c;
        }
    }
}
