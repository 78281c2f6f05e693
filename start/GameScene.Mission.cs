// The game scene's parts for the side missions: the watering can the player carries in the
// WATER_CAN state (an empty object in the hand, art we don't have) and the can the equip state hands
// on (SWateringCanManager's prefab). The missions, plants and can pickups themselves are level objects.
using UnityEngine;

namespace Start
{
    public static partial class GameScene
    {
        static partial void MissionParts()
        {
            GameObject body = GameObject.Find("character_base");
            Kit.Set(Object.FindObjectOfType<SCharacterController>(), "water_can", Kit.Go("water_can", body.transform, null, false));
            Kit.Set(Object.FindObjectOfType<SWateringCanManager>(), "water_can_prefab", Host.Asset(() => new GameObject("WaterCan")));
        }
    }
}
