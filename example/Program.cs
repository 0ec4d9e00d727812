// Unity's part and no more: the engine stand-in runs an empty first scene holding AppEntry, the host
// sets the input and runs the frames; the console shows the log of the offline session.
using Core;
using EntryPoint;
using UnityEngine;

Host.Reset();
new GameObject("AppEntry").AddComponent<AppEntry>();

// Log in on the local reception, load the world, enter it on the local game server.
Host.RunFrames(10);

var player = Game.Instance.Rules.LocalPlayer;
Debug.Log("Local player " + player.Item.Id + ": hp " + player.Item.Property["hp"] + "/" + player.Item.Property["hp.max"]
    + ", body " + player.View.name + ", weapons " + player.WeaponControllers[0].Id + " and " + player.WeaponControllers[7].Id);

// Drive forward for two seconds, then stop.
Input.SetAxis("Vertical", 1f);
for (int i = 0; i < 4; i++)
{
    Host.RunFrames(25);
    Debug.Log("Local player at " + player.transform.position);
}
Input.SetAxis("Vertical", 0f);
Host.RunFrames(25);
Debug.Log("Local player stopped at " + player.transform.position);

// Release the attack stick: the main gun fires.
Utils.Joystick.Joystick.GetJoystick("attack").OnPointerUp();
Host.RunFrames(25);
Debug.Log("Main gun fired: " + player.WeaponControllers[0].ShootCount + " shot(s)");
