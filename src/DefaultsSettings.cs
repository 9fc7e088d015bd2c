using UnityEngine;
using System;

/// <summary>
/// Writes the default value of every stored setting that is still missing, so other scripts can
/// read any key without checking for it first. Keys that already exist are left as the user set
/// them.
/// </summary>
public class DefaultsSettings : MonoBehaviour
{
	/// <summary>
	/// Runs in Awake, so the defaults are stored before any Start method reads the settings.
	/// </summary>
	void Awake (){
		/********************* Update or add the options below for PlayerPrefs that are interface only options *********************/
		PlayerPrefs.SetFloat("Version", 1.02f);

		// Sets first time settings if this is the first run or after an up revision
		SetFirstTimeDefaults();
	}

	void Start () {
	}

	void Update () {
	}

	/// <summary>
	/// Each key is written only when it is absent, so running this on every launch never overwrites
	/// a user change. A key with a wrong type or a bad value stays as it is, apart from the gain
	/// check at the end.
	/// </summary>
	void SetFirstTimeDefaults()
	{
		// Checks if a value for each PlayerPref exists and sets default values so all values are filled.
		// Creates blank PlayerPrefs when being intialized the first time.

		// -------- TX - Throttle --------
		if (!PlayerPrefs.HasKey("ThrottleStick")) {
			// The stick names have to match the axis names the input code reads. The first-run
			// mapping here is not the one SetDefaults writes.
			PlayerPrefs.SetString("ThrottleStick","Vertical");
		}
		if (!PlayerPrefs.HasKey("ThrottleInvert")) {
			// Invert flags are stored as 1 or -1, since the flight multiplies each PC axis by its
			// flag. First-run defaults set 1 here, while SetDefaults writes 0.
			PlayerPrefs.SetInt("ThrottleInvert",1);
		}
		if (!PlayerPrefs.HasKey("ThrottleDeadzone")) {
			PlayerPrefs.SetInt("ThrottleDeadzone",0);
		}
		if (!PlayerPrefs.HasKey("ThrottleRate")) {
			PlayerPrefs.SetFloat("ThrottleRate",1.0f);
		}
		if (!PlayerPrefs.HasKey("ThrottleExp")) {
			PlayerPrefs.SetFloat("ThrottleExp",0.0f);
		}
		if (!PlayerPrefs.HasKey("ThrottleOffset")) {
			PlayerPrefs.SetFloat("ThrottleOffset",0.0f);
		}
		if (!PlayerPrefs.HasKey("ThrottleScale")) {
			PlayerPrefs.SetFloat("ThrottleScale",1.0f);
		}

			// -------- TX - Yaw --------
		if (!PlayerPrefs.HasKey("YawStick")) {
			PlayerPrefs.SetString("YawStick","Horizontal");
		}
		if (!PlayerPrefs.HasKey("YawInvert")) {
			PlayerPrefs.SetInt("YawInvert",1);
		}
		if (!PlayerPrefs.HasKey("YawDeadzone")) {
			PlayerPrefs.SetInt("YawDeadzone",0);
		}
		if (!PlayerPrefs.HasKey("YawRate")) {
			PlayerPrefs.SetFloat("YawRate",1.0f);
		}
		if (!PlayerPrefs.HasKey("YawExp")) {
			// An expo of 0.5 gives yaw, pitch and roll a softer centre. Throttle keeps a linear
			// curve at 0.
			PlayerPrefs.SetFloat("YawExp",0.5f);
		}
		if (!PlayerPrefs.HasKey("YawOffset")) {
			PlayerPrefs.SetFloat("YawOffset",0.0f);
		}
		if (!PlayerPrefs.HasKey("YawScale")) {
			PlayerPrefs.SetFloat("YawScale",1.0f);
		}

		// -------- TX - Pitch --------
		if (!PlayerPrefs.HasKey("PitchStick")) {
			PlayerPrefs.SetString("PitchStick","Fourth");
		}
		if (!PlayerPrefs.HasKey("PitchInvert")) {
			PlayerPrefs.SetInt("PitchInvert",1);
		}
		if (!PlayerPrefs.HasKey("PitchDeadzone")) {
			PlayerPrefs.SetInt("PitchDeadzone",0);
		}
		if (!PlayerPrefs.HasKey("PitchRate")) {
			PlayerPrefs.SetFloat("PitchRate",1.0f);
		}
		if (!PlayerPrefs.HasKey("PitchExp")) {
			PlayerPrefs.SetFloat("PitchExp",0.5f);
		}
		if (!PlayerPrefs.HasKey("PitchOffset")) {
			PlayerPrefs.SetFloat("PitchOffset",0.0f);
		}
		if (!PlayerPrefs.HasKey("PitchScale")) {
			PlayerPrefs.SetFloat("PitchScale",1.0f);
		}

		// -------- TX - Roll --------
		if (!PlayerPrefs.HasKey("RollStick")) {
			PlayerPrefs.SetString("RollStick","Third");
		}
		if (!PlayerPrefs.HasKey("RollInvert")) {
			PlayerPrefs.SetInt("RollInvert",1);
		}
		if (!PlayerPrefs.HasKey("RollDeadzone")) {
			PlayerPrefs.SetInt("RollDeadzone",0);
		}
		if (!PlayerPrefs.HasKey("RollRate")) {
			PlayerPrefs.SetFloat("RollRate",1.0f);
		}
		if (!PlayerPrefs.HasKey("RollExp")) {
			PlayerPrefs.SetFloat("RollExp",0.5f);
		}
		if (!PlayerPrefs.HasKey("RollOffset")) {
			PlayerPrefs.SetFloat("RollOffset",0.0f);
		}
		if (!PlayerPrefs.HasKey("RollScale")) {
			PlayerPrefs.SetFloat("RollScale",1.0f);
		}

		// -------- Online: If object is in user's possession--------
		if (!PlayerPrefs.HasKey("ObjectU")){
			// The "FT" string is the value the online and pro checks compare against.
			PlayerPrefs.SetString("ObjectU","FT");
		}
		// -------- Online: If you are the owner of object--------
		if (!PlayerPrefs.HasKey("ObjectP")){
			PlayerPrefs.SetString("ObjectP","FT");
		}

		// -------- Pro Version Check --------
		if (!PlayerPrefs.HasKey("EnablePro")){
			PlayerPrefs.SetString("EnablePro","FT");
		}

		// --*--------------------------------------------------------------*--//
        // ------------------------- OPTION SELECTIONS ------------------------//
        // --*--------------------------------------------------------------*--//
		//Max 8 Characters for each value. Character Limit: ABCDEFGH
		// MODE OPTIONS: Multiplayer or Simulator
		if (!PlayerPrefs.HasKey("PlayerMode")) {
			PlayerPrefs.SetString("PlayerMode","Multiplayer");
		}
		// SIMULATOR OPTIONS: CX10, X4, X7, Racing, Freeflight
		if (!PlayerPrefs.HasKey("SimulatorMode")) {
			PlayerPrefs.SetString("SimulatorMode","Racing");
		}
		// TX - TOUCH MODE
		if (!PlayerPrefs.HasKey("TouchPadMode")) {
			PlayerPrefs.SetInt("TouchPadMode",2);
		}

		/********************** Update quad settings below if modifying for new release **********************/
		// Throttle Spring Option
		if (!PlayerPrefs.HasKey("Throttle_Spring")) {
			PlayerPrefs.SetInt("Throttle_Spring",1);
		}
		if (!PlayerPrefs.HasKey("Throttle_Zero_Center")) {
			PlayerPrefs.SetInt("Throttle_Zero_Center",1);
		}

		if (!PlayerPrefs.HasKey("Quad_Weight")) {
			PlayerPrefs.SetFloat("Quad_Weight",0.6f);
		}
		if (!PlayerPrefs.HasKey("Quad_Thrust")) {
			PlayerPrefs.SetFloat("Quad_Thrust",6.5f);
		}
		if (!PlayerPrefs.HasKey("Quad_Drag")) {
			PlayerPrefs.SetFloat("Quad_Drag",0.1f);
		}
		if (!PlayerPrefs.HasKey("Quad_Ang_Drag")) {
			PlayerPrefs.SetFloat("Quad_Ang_Drag",0.1f);
		}
		if (!PlayerPrefs.HasKey("Quad_Prop_Pitch")) {
			PlayerPrefs.SetFloat("Quad_Prop_Pitch",0.1f);
		}
		if (!PlayerPrefs.HasKey("Quad_Max_RPM")) {
			// Quad_Max_RPM and Quad_Prop_Pitch together set the velocity at which thrust falls off
			// in Propeller_Thrust. With the defaults that is 0.1 * 25000 / 60 ≈ 41.7.
			PlayerPrefs.SetFloat("Quad_Max_RPM",25000.0f);
		}
		if (!PlayerPrefs.HasKey("Quad_Cam_FOV")) {
			PlayerPrefs.SetFloat("Quad_Cam_FOV",60.0f);
		}
		if (!PlayerPrefs.HasKey("Quad_Cam_Tilt")) {
			PlayerPrefs.SetFloat("Quad_Cam_Tilt",15.0f);
		}

		// FC - MODE
		if (!PlayerPrefs.HasKey("Quad_Mode")) {
			PlayerPrefs.SetInt("Quad_Mode",1);
		}

		// FC - SENSITIVITY OFF, DROP(NEW), REGULAR(DEFAULT), INTERMEDIATE, EXPERT
		if (!PlayerPrefs.HasKey("Quad_Senstivity")) {
			// PartialReset picks the rate values from this number: 0 gives 5, 1 gives 12, 2 gives
			// 20, and any other value keeps 5.
			PlayerPrefs.SetInt("Quad_Senstivity",0);
		}

		/********* Flight Controller Stabilization ***********
			Default = 45, 25, 5

			Pitch (Axis 0): P-Gain, I-Gain, D-Gain, Rate
			Roll  (Axis 1): P-Gain, I-Gain, D-Gain, Rate
			Yaw   (Axis 2): P-Gain, I-Gain, D-Gain, Rate
		****************************************************/
		// Sets the defaults for Pitch/Roll/Yaw PID Values based on response.
		if (!PlayerPrefs.HasKey("Quad_Pitch_P")) {
			PlayerPrefs.SetFloat("Quad_Pitch_P",45.0f);
		}
		if (!PlayerPrefs.HasKey("Quad_Pitch_I")) {
			PlayerPrefs.SetFloat("Quad_Pitch_I",25.0f);
		}
		if (!PlayerPrefs.HasKey("Quad_Pitch_D")) {
			PlayerPrefs.SetFloat("Quad_Pitch_D",5.0f);
		}
		if (!PlayerPrefs.HasKey("Quad_Pitch_Rates")) {
			PlayerPrefs.SetFloat("Quad_Pitch_Rates",5.0f);
		}
		if (!PlayerPrefs.HasKey("Quad_Roll_P")) {
			PlayerPrefs.SetFloat("Quad_Roll_P",45.0f);
		}
		if (!PlayerPrefs.HasKey("Quad_Roll_I")) {
			PlayerPrefs.SetFloat("Quad_Roll_I",25.0f);
		}
		if (!PlayerPrefs.HasKey("Quad_Roll_D")) {
			PlayerPrefs.SetFloat("Quad_Roll_D",5.0f);
		}
		if (!PlayerPrefs.HasKey("Quad_Roll_Rates")) {
			PlayerPrefs.SetFloat("Quad_Roll_Rates",5.0f);
		}
		if (!PlayerPrefs.HasKey("Quad_Yaw_P")) {
			PlayerPrefs.SetFloat("Quad_Yaw_P",45.0f);
		}
		if (!PlayerPrefs.HasKey("Quad_Yaw_I")) {
			PlayerPrefs.SetFloat("Quad_Yaw_I",25.0f);
		}
		if (!PlayerPrefs.HasKey("Quad_Yaw_D")) {
			PlayerPrefs.SetFloat("Quad_Yaw_D",5.0f);
		}
		if (!PlayerPrefs.HasKey("Quad_Yaw_Rates")) {
			PlayerPrefs.SetFloat("Quad_Yaw_Rates",5.0f);
		}
		// PID ON, OFF
		if (!PlayerPrefs.HasKey("EnablePID")) {
			PlayerPrefs.SetInt("EnablePID",0);
		}

		// Setting Telemetry Data Unit
		if (!PlayerPrefs.HasKey("Settings_Units")) {
			PlayerPrefs.SetInt("Settings_Units",0);
		}

		// SCENE INIT
		if (!PlayerPrefs.HasKey("Scene")) {
			PlayerPrefs.SetInt("Scene",1);
		}
		// SET Track
		if (!PlayerPrefs.HasKey("Track")) {
			PlayerPrefs.SetInt("Track",1);
		}
		if (!PlayerPrefs.HasKey("Laps")) {
			PlayerPrefs.SetInt("Laps",1);
		}

		// Binding Function Controllerinput
		if (!PlayerPrefs.HasKey("ResetButton")) {
			PlayerPrefs.SetString("ResetButton","Button0");
		}
		if (!PlayerPrefs.HasKey("ExitButton")) {
			PlayerPrefs.SetString("ExitButton","Button1");
		}
		if (!PlayerPrefs.HasKey("VRButton")) {
			PlayerPrefs.SetString("VRButton","Button2");
		}

		// Auto Account Login
		if (!PlayerPrefs.HasKey("AutoLogin")) {
			PlayerPrefs.SetInt("AutoLogin",0);
		}

		// Partial Reset If Error Detected
		if (PlayerPrefs.GetFloat("Quad_Pitch_P") < 1.0f){
			PartialReset();
		}

	}

	/// <summary>
	/// Unconditionally overwrites every setting, the user's own values included. Stick mapping and
	/// invert flags differ from the first-run defaults.
	/// </summary>
	void SetDefaults() {
		// -------- TX - Throttle --------
		PlayerPrefs.SetString("ThrottleStick","Horizontal");
		PlayerPrefs.SetInt("ThrottleInvert",0);
		PlayerPrefs.SetInt("ThrottleDeadzone",0);
		PlayerPrefs.SetFloat("ThrottleRate",1.0f);
		PlayerPrefs.SetFloat("ThrottleExp",0.0f);
		PlayerPrefs.SetFloat("ThrottleOffset",0.0f);
		PlayerPrefs.SetFloat("ThrottleScale",1.0f);

		// -------- TX - Yaw --------
		PlayerPrefs.SetString("YawStick","Vertical");
		PlayerPrefs.SetInt("YawInvert",0);
		PlayerPrefs.SetInt("YawDeadzone",0);
		PlayerPrefs.SetFloat("YawRate",1.0f);
		PlayerPrefs.SetFloat("YawExp",0.5f);
		PlayerPrefs.SetFloat("YawOffset",0.0f);
		PlayerPrefs.SetFloat("YawScale",1.0f);

		// -------- TX - Pitch --------
		PlayerPrefs.SetString("PitchStick","Third");
		PlayerPrefs.SetInt("PitchInvert",0);
		PlayerPrefs.SetInt("PitchDeadzone",0);
		PlayerPrefs.SetFloat("PitchRate",1.0f);
		PlayerPrefs.SetFloat("PitchExp",0.5f);
		PlayerPrefs.SetFloat("PitchOffset",0.0f);
		PlayerPrefs.SetFloat("PitchScale",1.0f);

		// -------- TX - Roll --------
		PlayerPrefs.SetString("RollStick","Fourth");
		PlayerPrefs.SetInt("RollInvert",0);
		PlayerPrefs.SetInt("RollDeadzone",0);
		PlayerPrefs.SetFloat("RollRate",1.0f);
		PlayerPrefs.SetFloat("RollExp",0.5f);
		PlayerPrefs.SetFloat("RollOffset",0.0f);
		PlayerPrefs.SetFloat("RollScale",1.0f);

		// --*------------------------------*--//
        // ------------------------- OPTION SELECTIONS ------------------------//
        // --*------------------------------*--//
		//Max 8 Characters for each value. Character Limit: ABCDEFGH
		// MODE OPTIONS: Multiplayer or Simulator
		PlayerPrefs.SetString("PlayerMode","Multiplayer");

		// SIMULATOR OPTIONS: CX10, X4, X7, Racing, Freeflight
		PlayerPrefs.SetString("SimulatorMode","Racing");

		// TX - TOUCH MODE
		PlayerPrefs.SetInt("TouchPadMode",2);

		// Throttle Spring Option
		PlayerPrefs.SetInt("Throttle_Spring",1);
		PlayerPrefs.SetInt("Throttle_Zero_Center",1);

		// -------- Quad Settings--------
		PlayerPrefs.SetFloat("Quad_Weight",0.6f);
		PlayerPrefs.SetFloat("Quad_Thrust",6.5f);
		PlayerPrefs.SetFloat("Quad_Drag",0.1f);
		PlayerPrefs.SetFloat("Quad_Ang_Drag",0.1f);
		PlayerPrefs.SetFloat("Quad_Prop_Pitch",0.1f);
		PlayerPrefs.SetFloat("Quad_Max_RPM",25000.0f);
		PlayerPrefs.SetFloat("Quad_Cam_FOV",60.0f);
		PlayerPrefs.SetFloat("Quad_Cam_Tilt",15.0f);

		// FC - MODE
		PlayerPrefs.SetInt("Quad_Mode",1);

		// FC - SENSITIVITY OFF, DROP(NEW), REGULAR(DEFAULT), INTERMEDIATE, EXPERT
		PlayerPrefs.SetInt("Quad_Senstivity",0);

		/********* Flight Controller Stabilization ***********
			Default = 45, 25, 5

		 Pitch (Axis 0): P-Gain, I-Gain, D-Gain, Rate
		 Roll  (Axis 1): P-Gain, I-Gain, D-Gain, Rate
		 Yaw   (Axis 2): P-Gain, I-Gain, D-Gain, Rate
		****************************************************/

		// Sets the defaults for Pitch/Roll/Yaw PID Values based on response.

		PlayerPrefs.SetFloat("Quad_Pitch_P",45.0f);
		PlayerPrefs.SetFloat("Quad_Pitch_I",25.0f);
		PlayerPrefs.SetFloat("Quad_Pitch_D",5.0f);
		PlayerPrefs.SetFloat("Quad_Pitch_Rates",5.0f);
		PlayerPrefs.SetFloat("Quad_Roll_P",45.0f);
		PlayerPrefs.SetFloat("Quad_Roll_I",25.0f);
		PlayerPrefs.SetFloat("Quad_Roll_D",5.0f);
		PlayerPrefs.SetFloat("Quad_Roll_Rates",5.0f);
		PlayerPrefs.SetFloat("Quad_Yaw_P",45.0f);
		PlayerPrefs.SetFloat("Quad_Yaw_I",25.0f);
		PlayerPrefs.SetFloat("Quad_Yaw_D",5.0f);
		PlayerPrefs.SetFloat("Quad_Yaw_Rates",5.0f);

		// PID ON, OFF
		PlayerPrefs.SetInt("EnablePID",0);

		// Setting Telemetry Data Unit
		PlayerPrefs.SetInt("Settings_Units",0);
		// SCENE INIT
		PlayerPrefs.SetInt("Scene",1);

		// SET Track
		PlayerPrefs.SetInt("Track",1);

		PlayerPrefs.SetInt("Laps",1);

		// Binding Function Controllerinput
		PlayerPrefs.SetString("ResetButton","Button0");
		PlayerPrefs.SetString("ExitButton","Button1");
		PlayerPrefs.SetString("VRButton","Button2");

		PlayerPrefs.SetInt("AutoLogin",0);

	}

	/// <summary>
	/// Restores only the weight, thrust, RPM, the gains and the expo curves. Stick mapping and game
	/// options stay as they are.
	/// </summary>
	public void PartialReset() {
		/********************* Values Needed to Reset for Release for Mod Firmware *********************/
		PlayerPrefs.SetFloat("Quad_Weight",0.6f);
		PlayerPrefs.SetFloat("Quad_Thrust",6.5f);
		PlayerPrefs.SetFloat("Quad_Max_RPM",25000.0f);

		PlayerPrefs.SetFloat("Quad_Pitch_P",45.0f);
		PlayerPrefs.SetFloat("Quad_Pitch_I",25.0f);
		PlayerPrefs.SetFloat("Quad_Pitch_D",5.0f);
		PlayerPrefs.SetFloat("Quad_Pitch_Rates",5.0f);
		PlayerPrefs.SetFloat("Quad_Roll_P",45.0f);
		PlayerPrefs.SetFloat("Quad_Roll_I",25.0f);
		PlayerPrefs.SetFloat("Quad_Roll_D",5.0f);
		PlayerPrefs.SetFloat("Quad_Roll_Rates",5.0f);
		PlayerPrefs.SetFloat("Quad_Yaw_P",45.0f);
		PlayerPrefs.SetFloat("Quad_Yaw_I",25.0f);
		PlayerPrefs.SetFloat("Quad_Yaw_D",5.0f);
		PlayerPrefs.SetFloat("Quad_Yaw_Rates",5.0f);

		// Runs after the rates are set to 5 above, so this block decides the final rate. A
		// sensitivity outside 0 to 2 keeps 5.
		switch (PlayerPrefs.GetInt("Quad_Senstivity")){
			case 0:
				PlayerPrefs.SetFloat("Quad_Pitch_Rates",5.0f);
				PlayerPrefs.SetFloat("Quad_Roll_Rates",5.0f);
				PlayerPrefs.SetFloat("Quad_Yaw_Rates",5.0f);
				break;
			case 1:
				PlayerPrefs.SetFloat("Quad_Pitch_Rates",12.0f);
				PlayerPrefs.SetFloat("Quad_Roll_Rates",12.0f);
				PlayerPrefs.SetFloat("Quad_Yaw_Rates",12.0f);
				break;
			case 2:
				PlayerPrefs.SetFloat("Quad_Pitch_Rates",20.0f);
				PlayerPrefs.SetFloat("Quad_Roll_Rates",20.0f);
				PlayerPrefs.SetFloat("Quad_Yaw_Rates",20.0f);
				break;
		}

		PlayerPrefs.SetFloat("YawExp",0.5f);
		PlayerPrefs.SetFloat("PitchExp",0.5f);
		PlayerPrefs.SetFloat("RollExp",0.5f);
	}
}
