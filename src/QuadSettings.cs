/*
 * Binds the quadcopter settings panel to PlayerPrefs: ReadPref copies stored values into the
 * sliders, dropdowns and PID toggle, and SavePref or SaveDefaultPref write them back. Every frame,
 * Update refreshes the value labels in metric or imperial units. It then lets CheckPro lock or
 * unlock the weight, thrust and PID controls according to PlayFabAuthenticator.EnablePro. While
 * PID editing is off or unavailable, it also overwrites the PID sliders with the preset chosen in
 * the sensitivity dropdown. The UI components themselves are the shared state: the toggle's isOn
 * and enabled flags decide which sliders are interactable and which EnablePID value gets saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuadSettings : MonoBehaviour
{
    public Slider quadWeightSlider;
    public Text quadWeightText;
    public Text quadWeight_Heading;

    public Slider quadThrustSlider;
    public Text quadThrustText;
    public Text quadThrust_Heading;

    public Slider quadDragSlider;

    public Slider quadPropPitchSlider;
    public Text quadPropPitchText;

    public Slider quadMax_RPM_Slider;
    public Text quadMax_RPM_Text;

    public Slider quadCam_FOV_Slider;
    public Text quadCam_FOV_Text;

    public Slider quadCamTiltSlider;
    public Text quadCamTiltText;

    public Dropdown quadModeDropdown;
    public Dropdown quadSenstivityDropdown;

    public Toggle quadEnable_PID_Toggle;

    public Slider quadPitch_P_Slider;
    public Slider quadPitch_I_Slider;
    public Slider quadPitch_D_Slider;
    public Slider quadPitch_Rates_Slider;
    public Text quadPitch_Rates_Text;

    public Slider quadRoll_P_Slider;
    public Slider quadRoll_I_Slider;
    public Slider quadRoll_D_Slider;
    public Slider quadRoll_Rates_Slider;
    public Text quadRoll_Rates_Text;

    public Slider quadYaw_P_Slider;
    public Slider quadYaw_I_Slider;
    public Slider quadYaw_D_Slider;
    public Slider quadYaw_Rates_Slider;
    public Text quadYaw_Rates_Text;

    public Dropdown unitsDropdown;

    public GameObject disabledPIDPanel;

    private float tempPitch_P;
    private float tempPitch_I;
    private float tempPitch_D;
    private float tempPitch_Rates;

    private float tempRoll_P;
    private float tempRoll_I;
    private float tempRoll_D;
    private float tempRoll_Rates;

    private float tempYaw_P;
    private float tempYaw_I;
    private float tempYaw_D;
    private float tempYaw_Rates;

    private int tempSenstivitySliderValue;

    /// <summary>
    /// Slider values are multiplied by these factors only when building labels; SavePref and
    /// ReadPref always store and load the raw slider values.
    /// </summary>
    public const float KG_to_Pound = 2.20462f;
    public const float KG_to_Grams = 1000.0f;
    public const float Nm_to_KgF = 0.10204081f;
    public const float Nm_to_FtLb = 0.73756f;
    public const float M_to_mm = 1000.0f;
    public const float M_to_inch = 39.37008f;
    public const float rad_to_deg = 57.2958f;

    // Start is called before the first frame update
    void Start()
    {
        // ReadPref must run first so that the stored sensitivity index is in the dropdown before
        // the presets are applied from it. A stored PID-on flag keeps the saved PID values.
        ReadPref();
        // Starts with the PID sliders locked and the sensitivity dropdown enabled; CheckPro in the
        // first Update unlocks them again when the account is Pro and the toggle is on.
        DisablePID();
        if (!quadEnable_PID_Toggle.isOn)
        {
            UpdatePIDSliders();
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdateDisplayValues();
        CheckPro();

        // The preset is reapplied every frame whenever PID editing is off or unavailable, so for a
        // free account or an unticked toggle any change to the PID sliders is overwritten at once;
        // only an enabled, ticked toggle lets edited values survive.
        if (!quadEnable_PID_Toggle.enabled || !quadEnable_PID_Toggle.isOn)
        {
            UpdatePIDSliders();
        }
    }

    /// <summary>
    /// Rebuilds every value label from the current slider positions on each frame, so labels follow
    /// slider drags and unit changes without event handlers.
    /// </summary>
    private void UpdateDisplayValues()
    {
        // Any units value other than 1 is treated as metric. With the defaults, weight 0.6 reads
        // "600 Grams" here and "1.32 Lbs." in the imperial branch.
        if (unitsDropdown.value != 1)
        {
            // Metric units selected
            // We convert using these values to Grams and Kg-f
            quadWeightText.text = (quadWeightSlider.value * KG_to_Grams).ToString("F0") + " Grams";
            // Thrust is multiplied by the conversion factor and then by four: the default 6.5
            // gives 6.5 × 0.10204081 × 4 ≈ 2.653, shown as "2.65 Kgf-m".
            quadThrustText.text = ((quadThrustSlider.value * Nm_to_KgF) * 4.0f).ToString("F2") + " Kgf-m";
            // The default prop pitch 0.1 shows as "100 mm".
            quadPropPitchText.text = (quadPropPitchSlider.value * M_to_mm).ToString("F0") + " mm";
        }
        else
        {
            // Imperial unit selected
            // We convert using these values to Lbs. and Ft-Lb
            quadWeightText.text = (quadWeightSlider.value * KG_to_Pound).ToString("F2") + " Lbs.";
            // Same four-times scaling: 6.5 × 0.73756 × 4 ≈ 19.177, shown as "19.18 Ft-Lb".
            quadThrustText.text = ((quadThrustSlider.value * Nm_to_FtLb) * 4.0f).ToString("F2") + " Ft-Lb";
            // 0.1 × 39.37008 ≈ 3.937, shown as "3.94 inch".
            quadPropPitchText.text = (quadPropPitchSlider.value * M_to_inch).ToString("F2") + " inch";
        }

        quadMax_RPM_Text.text = quadMax_RPM_Slider.value.ToString("F0");
        quadCamTiltText.text = quadCamTiltSlider.value.ToString("F0") + " Deg.";
        quadCam_FOV_Text.text = quadCam_FOV_Slider.value.ToString("F0") + " Deg.";

        // Rate sliders hold radians per second and are shown in whole degrees per second: the
        // presets 5, 12 and 20 read as 286, 688 and 1146 deg/s.
        quadPitch_Rates_Text.text = "Rate " + (quadPitch_Rates_Slider.value * rad_to_deg).ToString("F0") + " deg/s";
        quadRoll_Rates_Text.text = "Rate " + (quadRoll_Rates_Slider.value * rad_to_deg).ToString("F0") + " deg/s";
        quadYaw_Rates_Text.text = "Rate " + (quadYaw_Rates_Slider.value * rad_to_deg).ToString("F0") + " deg/s";
    }

    /// <summary>
    /// Pushes every stored setting into the UI. A missing float key reads as 0, and Unity clamps a
    /// Slider's value to its range, so such a slider lands on 0 or its nearest limit.
    /// </summary>
    void ReadPref()
    {
        
        // When no key has been saved, GetInt returns 0, so the sensitivity dropdown starts
        // enabled and the PID toggle off.
        if (PlayerPrefs.GetInt("EnablePID") == 1)
        {
            // Disabling the dropdown component stops it taking input while the saved PID values,
            // rather than a preset, are in effect.
            quadSenstivityDropdown.enabled = false;
            quadEnable_PID_Toggle.isOn = true;
        }
        else
        {
            quadSenstivityDropdown.enabled = true;
            quadEnable_PID_Toggle.isOn = false;
        }

        quadWeightSlider.value = PlayerPrefs.GetFloat("Quad_Weight");
        quadThrustSlider.value = PlayerPrefs.GetFloat("Quad_Thrust");
        quadDragSlider.value = PlayerPrefs.GetFloat("Quad_Drag");
        quadPropPitchSlider.value = PlayerPrefs.GetFloat("Quad_Prop_Pitch");
        quadMax_RPM_Slider.value = PlayerPrefs.GetFloat("Quad_Max_RPM");
        quadCam_FOV_Slider.value = PlayerPrefs.GetFloat("Quad_Cam_FOV");
        quadCamTiltSlider.value = PlayerPrefs.GetFloat("Quad_Cam_Tilt");
        quadModeDropdown.value = PlayerPrefs.GetInt("Quad_Mode");
        // UpdatePIDSliders later reads this restored index to choose which preset to apply.
        quadSenstivityDropdown.value = PlayerPrefs.GetInt("Quad_Senstivity");

        quadPitch_P_Slider.value = PlayerPrefs.GetFloat("Quad_Pitch_P");
        quadPitch_I_Slider.value = PlayerPrefs.GetFloat("Quad_Pitch_I");
        quadPitch_D_Slider.value = PlayerPrefs.GetFloat("Quad_Pitch_D");
        quadPitch_Rates_Slider.value = PlayerPrefs.GetFloat("Quad_Pitch_Rates");

        quadRoll_P_Slider.value = PlayerPrefs.GetFloat("Quad_Roll_P");
        quadRoll_I_Slider.value = PlayerPrefs.GetFloat("Quad_Roll_I");
        quadRoll_D_Slider.value = PlayerPrefs.GetFloat("Quad_Roll_D");
        quadRoll_Rates_Slider.value = PlayerPrefs.GetFloat("Quad_Roll_Rates");

        quadYaw_P_Slider.value = PlayerPrefs.GetFloat("Quad_Yaw_P");
        quadYaw_I_Slider.value = PlayerPrefs.GetFloat("Quad_Yaw_I");
        quadYaw_D_Slider.value = PlayerPrefs.GetFloat("Quad_Yaw_D");
        quadYaw_Rates_Slider.value = PlayerPrefs.GetFloat("Quad_Yaw_Rates");

        unitsDropdown.value = PlayerPrefs.GetInt("Settings_Units");
    }

    /// <summary>
    /// Runs every frame and reapplies the account gating, so a change to
    /// PlayFabAuthenticator.EnablePro takes effect on the next frame without reopening the panel.
    /// </summary>
    void CheckPro()
    {
        if (PlayFabAuthenticator.EnablePro)
        {
            quadEnable_PID_Toggle.GetComponentInChildren<Text>().text = "Enable PID";
            EnableWeightThrust();
            quadWeight_Heading.text = "WEIGHT";
            quadThrust_Heading.text = "THRUST";
            quadEnable_PID_Toggle.enabled = true;
            disabledPIDPanel.SetActive(false);

            // For a Pro account, the toggle alone decides whether the PID sliders are editable.
            if (quadEnable_PID_Toggle.isOn)
            {
                EnablePID();
            }
            else
            {
                DisablePID();
            }
        }
        else
        {
            quadEnable_PID_Toggle.GetComponentInChildren<Text>().text = "Enable PID (Pro only feature)";
            DisableWeightThrust();
            quadWeight_Heading.text = "WT. Pro Only";
            quadThrust_Heading.text = "TH. Pro Only";
            // A free account has the toggle forced off and disabled. This makes Update keep
            // applying the sensitivity preset and makes SavePref store EnablePID as 0.
            quadEnable_PID_Toggle.isOn = false;
            quadEnable_PID_Toggle.enabled = false;
            DisablePID();
            disabledPIDPanel.SetActive(true);
        }
    }

    // Disable Weight and Thrust Settings for Free Account
    private void DisableWeightThrust()
    {
        quadWeightSlider.interactable = false;
        quadThrustSlider.interactable = false;
    }

    // Enable Weight and Thrust Settings for Pro Account
    private void EnableWeightThrust()
    {
        quadWeightSlider.interactable = true;
        quadThrustSlider.interactable = true;
    }

    // Enable PID Settings for Pro Account
    void EnablePID()
    {
        // The dropdown is switched off whenever the PID sliders are editable, and DisablePID
        // switches it back on; SavePref relies on this pairing to pick the EnablePID value.
        quadSenstivityDropdown.enabled = false;

        quadPitch_P_Slider.interactable = true;
        quadPitch_I_Slider.interactable = true;
        quadPitch_D_Slider.interactable = true;
        quadPitch_Rates_Slider.interactable = true;

        quadRoll_P_Slider.interactable = true;
        quadRoll_I_Slider.interactable = true;
        quadRoll_D_Slider.interactable = true;
        quadRoll_Rates_Slider.interactable = true;

        quadYaw_P_Slider.interactable = true;
        quadYaw_I_Slider.interactable = true;
        quadYaw_D_Slider.interactable = true;
        quadYaw_Rates_Slider.interactable = true;
    }

    // Disable PID Settings for both Free and Pro Account
    void DisablePID()
    {
        // Re-enabling the dropdown here is what lets SavePref write EnablePID as 0 when the toggle
        // is off or unavailable.
        quadSenstivityDropdown.enabled = true;
        quadPitch_P_Slider.interactable = false;
        quadPitch_I_Slider.interactable = false;
        quadPitch_D_Slider.interactable = false;
        quadPitch_Rates_Slider.interactable = false;

        quadRoll_P_Slider.interactable = false;
        quadRoll_I_Slider.interactable = false;
        quadRoll_D_Slider.interactable = false;
        quadRoll_Rates_Slider.interactable = false;

        quadYaw_P_Slider.interactable = false;
        quadYaw_I_Slider.interactable = false;
        quadYaw_D_Slider.interactable = false;
        quadYaw_Rates_Slider.interactable = false;
    }

    /// <summary>
    /// Writes the current UI state back under the same keys ReadPref reads; values are stored as
    /// the raw slider numbers, whatever display units are selected.
    /// </summary>
    public void SavePref()
    {
        PlayerPrefs.SetFloat("Quad_Weight", quadWeightSlider.value);
        PlayerPrefs.SetFloat("Quad_Thrust", quadThrustSlider.value);
        PlayerPrefs.SetFloat("Quad_Drag", quadDragSlider.value);
        PlayerPrefs.SetFloat("Quad_Prop_Pitch", quadPropPitchSlider.value);
        PlayerPrefs.SetFloat("Quad_Max_RPM", quadMax_RPM_Slider.value);
        PlayerPrefs.SetFloat("Quad_Cam_FOV", quadCam_FOV_Slider.value);
        PlayerPrefs.SetFloat("Quad_Cam_Tilt", quadCamTiltSlider.value);
        PlayerPrefs.SetInt("Quad_Mode", quadModeDropdown.value);
        PlayerPrefs.SetInt("Quad_Senstivity", quadSenstivityDropdown.value);

        // EnablePID becomes 1 only for an enabled, ticked toggle, and 0 when the sensitivity
        // dropdown is enabled; if neither holds, the previously stored flag is left unchanged.
        if (quadEnable_PID_Toggle.enabled && quadEnable_PID_Toggle.isOn)
        {
            PlayerPrefs.SetInt("EnablePID", 1);
        }
        else if (quadSenstivityDropdown.enabled)
        {
            PlayerPrefs.SetInt("EnablePID", 0);
        }

        // PID values are saved even while a preset is active, in which case they equal that
        // preset's numbers.
        PlayerPrefs.SetFloat("Quad_Pitch_P", quadPitch_P_Slider.value);
        PlayerPrefs.SetFloat("Quad_Pitch_I", quadPitch_I_Slider.value);
        PlayerPrefs.SetFloat("Quad_Pitch_D", quadPitch_D_Slider.value);
        PlayerPrefs.SetFloat("Quad_Pitch_Rates", quadPitch_Rates_Slider.value);

        PlayerPrefs.SetFloat("Quad_Roll_P", quadRoll_P_Slider.value);
        PlayerPrefs.SetFloat("Quad_Roll_I", quadRoll_I_Slider.value);
        PlayerPrefs.SetFloat("Quad_Roll_D", quadRoll_D_Slider.value);
        PlayerPrefs.SetFloat("Quad_Roll_Rates", quadRoll_Rates_Slider.value);

        PlayerPrefs.SetFloat("Quad_Yaw_P", quadYaw_P_Slider.value);
        PlayerPrefs.SetFloat("Quad_Yaw_I", quadYaw_I_Slider.value);
        PlayerPrefs.SetFloat("Quad_Yaw_D", quadYaw_D_Slider.value);
        PlayerPrefs.SetFloat("Quad_Yaw_Rates", quadYaw_Rates_Slider.value);

        PlayerPrefs.SetInt("Settings_Units", unitsDropdown.value);
    }

    // Saves default values to Player Prefs to reset in case of modifcations
    public void SaveDefaultPref()
    {
        PlayerPrefs.SetFloat("Quad_Weight", 0.6f);
        PlayerPrefs.SetFloat("Quad_Thrust", 6.5f);
        PlayerPrefs.SetFloat("Quad_Drag", 0.1f);
        PlayerPrefs.SetFloat("Quad_Prop_Pitch", 0.1f);
        PlayerPrefs.SetFloat("Quad_Max_RPM", 25000.0f);
        PlayerPrefs.SetFloat("Quad_Cam_FOV", 60.0f);
        PlayerPrefs.SetFloat("Quad_Cam_Tilt", 15.0f);
        PlayerPrefs.SetInt("Quad_Mode", 1);
        PlayerPrefs.SetInt("Quad_Senstivity", 0);

        // These PID defaults match sensitivity preset 0 in UpdatePIDSliders, so a reset shows the
        // same values that preset would apply.
        PlayerPrefs.SetFloat("Quad_Pitch_P", 45.0f);
        PlayerPrefs.SetFloat("Quad_Pitch_I", 25.0f);
        PlayerPrefs.SetFloat("Quad_Pitch_D", 5.0f);
        PlayerPrefs.SetFloat("Quad_Pitch_Rates", 5.0f);

        PlayerPrefs.SetFloat("Quad_Roll_P", 45.0f);
        PlayerPrefs.SetFloat("Quad_Roll_I", 25.0f);
        PlayerPrefs.SetFloat("Quad_Roll_D", 5.0f);
        PlayerPrefs.SetFloat("Quad_Roll_Rates", 5.0f);

        PlayerPrefs.SetFloat("Quad_Yaw_P", 45.0f);
        PlayerPrefs.SetFloat("Quad_Yaw_I", 25.0f);
        PlayerPrefs.SetFloat("Quad_Yaw_D", 5.0f);
        PlayerPrefs.SetFloat("Quad_Yaw_Rates", 5.0f);

        // Enable PID and Quad Units sholuld always be disbaled by default
        PlayerPrefs.SetInt("EnablePID", 0);
        PlayerPrefs.SetInt("Settings_Units", 0);

        // Reading the defaults back at once moves the UI onto them; without this call the panel
        // would keep showing the old values until ReadPref next runs.
        ReadPref();
    }

    /// <summary>
    /// Maps the sensitivity index to a preset. All three presets share P 45, I 25 and D 5 on every
    /// axis and differ only in the rate, 5, 12 or 20. Any other index leaves the sliders untouched.
    /// </summary>
    private void UpdatePIDSliders()
    {
        switch (quadSenstivityDropdown.value)
        {
            case 0:
                quadPitch_P_Slider.value = 45.0f;
                quadPitch_I_Slider.value = 25.0f;
                quadPitch_D_Slider.value = 5.0f;
                quadPitch_Rates_Slider.value = 5.0f;

                quadRoll_P_Slider.value = 45.0f;
                quadRoll_I_Slider.value = 25.0f;
                quadRoll_D_Slider.value = 5.0f;
                quadRoll_Rates_Slider.value = 5.0f;

                quadYaw_P_Slider.value = 45.0f;
                quadYaw_I_Slider.value = 25.0f;
                quadYaw_D_Slider.value = 5.0f;
                quadYaw_Rates_Slider.value = 5.0f;
                break;

            case 1:
                quadPitch_P_Slider.value = 45.0f;
                quadPitch_I_Slider.value = 25.0f;
                quadPitch_D_Slider.value = 5.0f;
                quadPitch_Rates_Slider.value = 12.0f;

                quadRoll_P_Slider.value = 45.0f;
                quadRoll_I_Slider.value = 25.0f;
                quadRoll_D_Slider.value = 5.0f;
                quadRoll_Rates_Slider.value = 12.0f;

                quadYaw_P_Slider.value = 45.0f;
                quadYaw_I_Slider.value = 25.0f;
                quadYaw_D_Slider.value = 5.0f;
                quadYaw_Rates_Slider.value = 12.0f;
                break;

            case 2:
                quadPitch_P_Slider.value = 45.0f;
                quadPitch_I_Slider.value = 25.0f;
                quadPitch_D_Slider.value = 5.0f;
                quadPitch_Rates_Slider.value = 20.0f;

                quadRoll_P_Slider.value = 45.0f;
                quadRoll_I_Slider.value = 25.0f;
                quadRoll_D_Slider.value = 5.0f;
                quadRoll_Rates_Slider.value = 20.0f;

                quadYaw_P_Slider.value = 45.0f;
                quadYaw_I_Slider.value = 25.0f;
                quadYaw_D_Slider.value = 5.0f;
                quadYaw_Rates_Slider.value = 20.0f;
                break;
        }
    }
}
