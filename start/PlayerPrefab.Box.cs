// The player's backpack (found by tag under the character: SBackpackEffects lights it and starts the
// lighthouse's star trail from it, SCharacterSelection colours it): its skinned mesh tagged Backpack
// on the character's mesh, its glow particles and the burst before the trail (tagged
// BackpackEffectPreTrail); and SBackpackEffects beside the body, with the star trail (an animator,
// hidden until played, with the trail particles, tagged TrailBackpack) and the trail's closing burst
// (TrailBackpackExplosion, hidden until played).
using UnityEngine;

namespace Start
{
    public static partial class PlayerPrefab
    {
        static partial void BoxParts(GameObject _body)
        {
            GameObject backpack = Kit.Go("Backpack", _body.transform.Find("character_01"), "Backpack");
            backpack.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material((Shader)null);
            Kit.Go("BackpackParticles", backpack.transform).AddComponent<ParticleSystem>();
            Kit.Go("BackpackEffectPreTrail", backpack.transform, "BackpackEffectPreTrail").AddComponent<ParticleSystem>();

            GameObject effects = Kit.Go("BackpackEffects", _body.transform.parent);
            GameObject trail = Kit.Go("StarTrail", effects.transform, null, false);
            trail.AddComponent<Animator>();
            Kit.Go("TrailParticles", trail.transform, "TrailBackpack").AddComponent<ParticleSystem>();
            Kit.Go("TrailExplosion", effects.transform, "TrailBackpackExplosion", false).AddComponent<ParticleSystem>();
            Kit.Add<SBackpackEffects>(effects);
        }
    }
}
