using UnityEngine;
using UnityEngine.UI;
using RC_Simulator;

/// <summary>
/// On the quad: runs an offline time trial. A 5 s countdown while Quadcopter_Dynamics holds the
/// sticks, then racing with the running time shown, then finished after the chosen laps with the
/// total time. Free flight has no countdown and no timing.
/// </summary>
public class GamePlayOffline : MonoBehaviour
{
    public static OfflineState offLineState;
    public Text messagesGUI;
    private float countdownTime = 5.0f;
    private float startTime;
    private float raceTime;

    void Start()
    {
        messagesGUI = GameObject.Find("Common_Messages").GetComponent<Text>();
        offLineState = OfflineState.COUNTDOWN;
        startTime = Time.time + countdownTime;
    }

    void Update()
    {
        if (!OfflineMode.offlineMode || !OfflineMode.offlineModeTimeTrial)
        {
            return;
        }
        switch (offLineState)
        {
            case OfflineState.COUNTDOWN:
                // As in RaceControl, adding 1 makes truncation show 5..1.
                messagesGUI.text = "Countdown: " + (1 + (int)(startTime - Time.time));
                if (Time.time >= startTime)
                {
                    offLineState = OfflineState.RACING;
                }
                break;

            case OfflineState.RACING:
                raceTime = Time.time - startTime;
                messagesGUI.text = "Lap: " + (GamePlay.lapsFinished + 1) + "\nTime: " + raceTime.ToString("F2") + " secs.";
                if (GamePlay.lapsFinished >= NetworkManager.totalLaps)
                {
                    offLineState = OfflineState.FINISHED;
                }
                break;

            case OfflineState.FINISHED:
                messagesGUI.text = "Finish!\nTime: " + raceTime.ToString("F2") + " secs.";
                break;
        }
    }
}
