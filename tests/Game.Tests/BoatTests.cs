using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class BoatTests
    {
        // J17: at the island's dock the pad's A boards the boat (the player's body gives way to the
        // rider, the camera follows the boat); the first sail holds the right trigger, so the sail
        // swings and the boat sails on its own, the stick turns it, a thought shows over the boat
        // once it has sailed a little, and at the sail's end point the boat docks and puts the player
        // ashore on the landing dock.
        [Fact]
        public void TheBoatIsBoardedSailsToItsEndPointWithAThoughtAndDocksThePlayerAshore()
        {
            using (GameRun run = new GameRun())
            {
                Singleton.Instance.IsInMainMenu = false;
                SceneManager.LoadScene(1);
                run.Type("wait 3", "tap Return", "wait 9");
                SBoatManager boat = Singleton.Instance.BoatManager;
                Assert.Equal(new Vector3(9f, 0f, -2f), boat.transform.position);

                // The player walks onto the island's dock (to the right of the camera).
                run.Type("axis KeyboardHorizontalMove 1", "wait 0.45", "axis KeyboardHorizontalMove 0", "wait 0.5", "pad Controller (Xbox 360 For Windows)", "wait 0.1", "tap Joystick1Button0", "wait 0.2", "tap Joystick1Button0", "wait 1.5");
                Assert.Equal(SPlayerStateMachine.PLAYERSTATE.ONBOAT, Singleton.Instance.PlayerStateMachine.PlayerState);
                Assert.Equal(CAMERA_STATE.BOAT, Singleton.Instance.CameraController.ActualState.MyState);
                Assert.True(boat.PlayerAtBoat.activeSelf);
                Assert.False(Singleton.Instance.CharacterController.gameObject.activeSelf);
                Assert.Equal(SBoatState.BOATSTATE.FIRSTSAIL, boat.Boat_State);

                run.Type("wait 2");
                Assert.True(boat.GetBoatNavigation().GetSail.transform.localEulerAngles.y < 110f, "sail at " + boat.GetBoatNavigation().GetSail.transform.localEulerAngles);
                Assert.True(boat.transform.position.x > 20f);
                run.Type("axis Axis1InvertFalse 1", "wait 0.3");
                Assert.True(boat.transform.eulerAngles.y > 92f, "heading " + boat.transform.eulerAngles);
                run.Type("axis Axis1InvertFalse -1", "wait 0.3", "axis Axis1InvertFalse 0");
                Assert.Contains("text ThoughtText: The sea is wide, and I am small.", run.Screen());

                run.Type("wait 8");
                Assert.Equal(SPlayerStateMachine.PLAYERSTATE.NORMAL, Singleton.Instance.PlayerStateMachine.PlayerState);
                Assert.Equal(SBoatState.BOATSTATE.DOCKED, boat.Boat_State);
                Assert.Equal(GameObject.Find("LandingDock").GetComponent<IODockObject>().list_dock_places[0].transform.position, boat.transform.position);
                Assert.True(Vector3.Distance(new Vector3(140f, 1f, 5f), Singleton.Instance.CharacterController.transform.position) < 0.5f);
                Assert.False(boat.PlayerAtBoat.activeSelf);
                Assert.Empty(Host.Exceptions);
            }
        }
    }
}
