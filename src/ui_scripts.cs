/*
 * Drives the race HUD and the multiplayer overlay. Start picks metric or imperial units and hides
 * the placing images, while Update copies four players' scoreboard strings from GamePlay and
 * watches the exit button. LateUpdate builds warnings from the Propeller_Thrust flags and moves
 * the horizon from Controller_Board's pitch and roll. It prints altitude and speeds from
 * Quadcopter_Dynamics and shows or hides the network panels by offline mode, VR and race state.
 * Button handlers pass chat, reset and exit requests to GamePlay, Quadcopter_Dynamics and
 * NetworkManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using RC_Simulator;


public class ui_scripts : Photon.PunBehaviour {

    public Transform warning_text_T;

    public Transform Horizon_Line;
    public Transform Center_V;

    public Transform preStartCamera;

    public Transform altitude_text;
    public Transform hor_vel_text;
    public Transform ver_vel_text;
    public Transform battery_percentage_text;

    public Text Player1Name;
    public Text Player1GateNumber;
    public Text Player1Time;
    public Text Player1Lap;

    public Text Player2Name;
    public Text Player2GateNumber;
    public Text Player2Time;
    public Text Player2Lap;

    public Text Player3Name;
    public Text Player3GateNumber;
    public Text Player3Time;
    public Text Player3Lap;

    public Text Player4Name;
    public Text Player4GateNumber;
    public Text Player4Time;
    public Text Player4Lap;

    public Image First;
    public Image Second;
    public Image Third;
    public Image Fourth;

    public InputField sendChatInputField;
    public Text receivedChatTextField;

    public GameObject networkPlayersUI;
    public GameObject networkPlayersStartPositions;
    public GameObject networkPlayersChatUI;
    public GameObject networkPlayersChatSendButtonUI;
    public GameObject networkPlayersChatMessagesScrollUI;
    public GameObject networkPlayersBaseTextUI;


    /// <summary>
    /// One slot per Propeller_Thrust flag, in the order collision, splash, out of range; LateUpdate
    /// joins them into one text.
    /// </summary>
    public string[] warning_text = { "" , "", "" };
    /// <summary>
    /// Slots 0 to 3 hold players 1 to 4 in SetBaseNamesForPlayers.
    /// </summary>
    public Text[] playerNameText = new Text[4];
    private string unitsSpeedHor = " m/s";
    private string unitsSpeedVer = " m/s";
    private string unitsAltitude = " m";
    private float unitsSpeedHorMulti = 1.0f;
    private float unitsSpeedVerMulti = 1.0f;
    private float unitsAltitudeMulti = 1.0f;
    private string exitButton;
    public Image underWater;
    /// <summary>
    /// Multipliers for the metre-based values from Quadcopter_Dynamics when imperial units are
    /// chosen.
    /// </summary>
    private const float mps_to_mph = 2.23694f;
    private const float mps_to_ftPs = 3.28084f;
    private const float m_to_ft = 3.28084f;
    void Start() {
        First.enabled = false;
        Second.enabled = false;
        Third.enabled = false;
        Fourth.enabled = false;
        exitButton = PlayerPrefs.GetString("ExitButton");
        // Only 1 selects imperial; any other value, including a missing key read as 0, keeps
        // metric.
        if (PlayerPrefs.GetInt("Settings_Units") == 1) {
            unitsSpeedHor = " mph";
            unitsSpeedVer = " ft/s";
            unitsAltitude = " ft";
            unitsSpeedHorMulti = mps_to_mph;
            unitsSpeedVerMulti = mps_to_ftPs;
            unitsAltitudeMulti = m_to_ft;
        } else {
            unitsSpeedHor = " m/s";
            unitsSpeedVer = " m/s";
            unitsAltitude = " m";
            unitsSpeedHorMulti = 1.0f;
            unitsSpeedVerMulti = 1.0f;
            unitsAltitudeMulti = 1.0f;
        }
    }
    void Update() {
        // Re-copied every frame, so the board shows whatever GamePlay's static strings hold at
        // that moment.
        Player1Name.text = GamePlay.Pl1Name;
        Player1GateNumber.text = GamePlay.Pl1GateNumber;
        Player1Time.text = GamePlay.Pl1Time;
        Player1Lap.text = GamePlay.Pl1Lap;
        Player2Name.text = GamePlay.Pl2Name;
        Player2GateNumber.text = GamePlay.Pl2GateNumber;
        Player2Time.text = GamePlay.Pl2Time;
        Player2Lap.text = GamePlay.Pl2Lap;
        Player3Name.text = GamePlay.Pl3Name;
        Player3GateNumber.text = GamePlay.Pl3GateNumber;
        Player3Time.text = GamePlay.Pl3Time;
        Player3Lap.text = GamePlay.Pl3Lap;
        Player4Name.text = GamePlay.Pl4Name;
        Player4GateNumber.text = GamePlay.Pl4GateNumber;
        Player4Time.text = GamePlay.Pl4Time;
        Player4Lap.text = GamePlay.Pl4Lap;
        if (Input.GetButtonUp(exitButton)) {
            ExitScene();
        }
    }
    /// <summary>
    /// Runs after every Update of the frame, so it sees values set earlier in the frame.
    /// </summary>
    void LateUpdate() {
        // A flag of 0 means the condition is active. Each active flag adds its own line, so a
        // crash into water shows both "Collided" and "Splash".
        if (Propeller_Thrust.Collided == 0) {
            warning_text[0] = "Collided...!\n";
        } else
            warning_text[0] = "";
        if (Propeller_Thrust.Splash == 0) {
            warning_text[1] = "Splash...!\n";
        } else
            warning_text[1] = "";
        if (Propeller_Thrust.out_of_range == 0) {
            warning_text[2] = "Out of Range..\n";
        } else
            warning_text[2] = "";
        if (warning_text_T != null)
            warning_text_T.GetComponent<Text>().text = warning_text[0] + warning_text[1]+ warning_text[2];

        // Shifts the horizon 7.5 units per unit of pitch, so pitch 10 moves it 75 up, and turns it
        // opposite to the roll.
        Horizon_Line.localPosition = new Vector3(0.0f, Controller_Board.pitch * 7.5f, 0.0f);
        Horizon_Line.localEulerAngles = new Vector3(0.0f, 0.0f, -Controller_Board.roll);
        // Past ±90 of roll the quad is upside down, so the centre marker turns 180.
        if (Controller_Board.roll > 90.0f || Controller_Board.roll < -90.0f)
        {
            Center_V.localEulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
        }
        else
        {
            Center_V.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        }

        // F1 keeps one decimal: in imperial mode, 10 m of altitude shows "32.8 ft", and a
        // horizontal 10 m/s is 22.3694 and shows "22.4 mph".
        altitude_text.GetComponent<Text>().text = "Altitude: " + (Quadcopter_Dynamics.altitude * unitsAltitudeMulti).ToString("F1") + unitsAltitude;
        hor_vel_text.GetComponent<Text>().text = "Hor. Speed: " + (Quadcopter_Dynamics.hor_vel * unitsSpeedHorMulti).ToString("F1") + unitsSpeedHor;
        ver_vel_text.GetComponent<Text>().text = "Ver. Speed: " + (Quadcopter_Dynamics.ver_vel * unitsSpeedVerMulti).ToString("F1") + unitsSpeedVer;
        battery_percentage_text.GetComponent<Text>().text = "";
        receivedChatTextField.text = GamePlay.globalChatReceived;

        if (Propeller_Thrust.Splash == 0)
            underWater.enabled = true;
        else
            underWater.enabled = false;


        // Online play shows the network panels but hides the chat input while in VR; offline hides
        // all of them.
        if (OfflineMode.offlineMode == false) {
            if (VR_Settings.vrEnabled) {
                networkPlayersChatSendButtonUI.SetActive(false);
                networkPlayersChatUI.SetActive(false);
            }
            else {
                networkPlayersChatSendButtonUI.SetActive(true);
                networkPlayersChatUI.SetActive(true);
            }
                networkPlayersStartPositions.SetActive(true);
                networkPlayersUI.SetActive(true);
                networkPlayersChatMessagesScrollUI.SetActive(true);
                networkPlayersBaseTextUI.SetActive(true);

            // Placing images are only switched on here and stay on until Start runs again;
            // playerPosition 0 means no place yet, and values outside 1 to 4 show nothing.
            if (RaceControl.state == RaceState.FINISHED && GamePlay.playerPosition != 0)
            {
                Debug.Log("Position Display Started");
                switch (GamePlay.playerPosition)
                {
                    case 1:
                        First.enabled = true;
                        Debug.Log("First");
                        break;
                    case 2:
                        Second.enabled = true;
                        Debug.Log("Second");
                        break;
                    case 3:
                        Third.enabled = true;
                        Debug.Log("Third");
                        break;
                    case 4:
                        Fourth.enabled = true;
                        Debug.Log("Fourth");
                        break;
                }
            }
            SetBaseNamesForPlayers();
        }
        else {
            networkPlayersChatSendButtonUI.SetActive(false);
            networkPlayersChatUI.SetActive(false);
            networkPlayersStartPositions.SetActive(false);
            networkPlayersUI.SetActive(false);
            networkPlayersChatMessagesScrollUI.SetActive(false);
            networkPlayersBaseTextUI.SetActive(false);
        }
        // Set the pre-start camera active only if the race is in the prerace state
        if (RaceControl.state == RaceState.PRE_START && OfflineMode.offlineMode == false) {
            preStartCamera.gameObject.SetActive(true);
        }
        else {
            preStartCamera.gameObject.SetActive(false);
        }
    }

    public void SendChatButton() {
        // Only stores the text and raises the send flag in GamePlay's static fields.
        GamePlay.globalChatSend = sendChatInputField.text;
        GamePlay.sendGlobalChat = true;
    }
    public void SetBaseNamesForPlayers() {
        // sortID and playerPositionAndName are read at indexes 1 to 4, so both need at least five
        // entries; a sortID of 0 marks an empty slot and blanks its name.
        for(int i = 1; i <= 4; i++) {
            if (GamePlay.sortID[i] != 0) {
                playerNameText[i - 1].text = NetworkManager.playerPositionAndName[i];
            } else {
                playerNameText[i - 1].text = "";
            }
        }
    }
    public void ExitScene() {
        // Online exit resets the spawn index to 0 and leaves through NetworkManager. Offline exit
        // clears offline mode, reactivates the network panels, destroys the offline quad and loads
        // the "UI" scene.
        if (PhotonNetwork.connected) {
            NetworkManager.mySpawnPointInt = 0;
            NetworkManager.ExitScene();
        } else {
            OfflineMode.offlineMode = false;
            networkPlayersChatSendButtonUI.SetActive(true);
            networkPlayersChatUI.SetActive(true);
            networkPlayersStartPositions.SetActive(true);
            networkPlayersUI.SetActive(true);
            networkPlayersChatMessagesScrollUI.SetActive(true);
            networkPlayersBaseTextUI.SetActive(true);
            Destroy(OfflineMode.quad);
            SceneManager.LoadScene("UI");
        }
    }
    public void Reset_Quad() {
        // Only sets the static flag; Quadcopter_Dynamics.Update performs the reset on its next
        // frame.
        Quadcopter_Dynamics.ResetButton();
    }
}
