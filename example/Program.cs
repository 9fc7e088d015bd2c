// The start: plays Unity's part for the game and no more. It opens the menu, presses Free Flight,
// drags the throttle touch stick up, prints the HUD's telemetry as it changes, then presses exit.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

SceneManager.LoadScene("UI");
EngineHost.Frames(5);
Console.WriteLine("Menu open in scene '" + SceneManager.GetActiveScene().name + "'. Pressing Free Flight.");
GameObject.Find("SceneTrackSelection").GetComponent<SceneTrackSelection>().FreeFlightButtonPressed();
EngineHost.Frames(5);
Console.WriteLine("Scene '" + SceneManager.GetActiveScene().name + "', quad spawned: " + (GameObject.Find("Quad_250(Clone)") != null));

// Throttle is on the left stick in the default touch mode. Its knob rests at the bottom of its
// travel, 100 below the centre, and is dragged to 40 above it; the spring is off, so it stays up.
JoystickOnScreen throttleStick = GameObject.Find("MobileJoystickLeft").GetComponent<JoystickOnScreen>();
var touch = new PointerEventData(null) { position = throttleStick.transform.position + new Vector3(0f, 140f, 0f) };
throttleStick.OnDrag(touch);
throttleStick.OnPointerUp(touch);
Console.WriteLine("Throttle stick dragged up.");

Text altitude = GameObject.Find("altitude_text").GetComponent<Text>();
Text horizontal = GameObject.Find("hor_vel_text").GetComponent<Text>();
Text vertical = GameObject.Find("ver_vel_text").GetComponent<Text>();
string shown = "";
for (int i = 0; i < 8; i++)
{
    EngineHost.Seconds(0.5f);
    string now = altitude.text + " | " + horizontal.text + " | " + vertical.text;
    if (now != shown) Console.WriteLine("t=" + Time.time.ToString("F1") + "s  " + now);
    shown = now;
}

Console.WriteLine("Pressing exit.");
GameObject.Find("HUD").GetComponent<ui_scripts>().ExitScene();
EngineHost.Frames(2);
Console.WriteLine("Back in scene '" + SceneManager.GetActiveScene().name + "', quad gone: " + (GameObject.Find("Quad_250(Clone)") == null));
