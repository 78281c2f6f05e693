// The game scene's part for the boxes: the falling star that a starfall island instantiates
// from Resources "Particles/falling_star_system" over each of its hidden boxes when the player first
// reaches it; the star falls to the terrain, bursts and shows its box. (The sticky-box manager that
// every box reads is in GameScene.Pull.cs.)
using UnityEngine;

namespace Start
{
    public static partial class GameScene
    {
        static partial void BoxParts()
        {
            GameObject burst = Host.Asset(() =>
            {
                GameObject go = new GameObject("star_explosion_particle");
                go.AddComponent<ParticleSystem>();
                return go;
            });
            // Speed: the scene's value is art we don't have; 20 units a second brings a star from
            // its 20 units above the box to the ground in a second.
            Resources.Register("Particles/falling_star_system", () => Host.Asset(() =>
            {
                GameObject star = new GameObject("falling_star_system");
                star.AddComponent<ParticleSystem>();
                Kit.Add<SStarBehaviour>(star,
                    "particle_fall_speed", 20f,
                    "collisiont_layer", (LayerMask)LayerMask.GetMask("IslandTerrain"),
                    "star_explosion_particle", burst);
                return star;
            }));
        }
    }
}
