/*
 * Drives a networked race's state machine, PRE_START to COUNTDOWN to RACING, through Photon RPCs
 * and static fields held on every client. The master client times a 30-second wait from
 * PhotonNetwork.time and broadcasts the remaining seconds. Once that wait runs out or four players
 * are present, it broadcasts a start timestamp five seconds ahead. Each client then counts down
 * against that synced clock and switches itself to RACING. Disconnects clear the leaving player's
 * slot in GamePlay.sortID unless that slot has finished.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;
using UnityEngine.UI;
using System.Timers;
using Photon;

public class RaceControl : PunBehaviour
{
    public static RaceControl instance;
    public Text messagesGUI;
    public double raceTime;
    private List<RaceControl> quadControllers = new List<RaceControl>();
    public static GameMode gameMode;
    /// <summary>
    /// These statics are shared by every RaceControl on a client and are set by RPCs, so whichever
    /// instance receives an RPC changes the state all of them read.
    /// </summary>
    public static RaceState state = RaceState.PRE_START;
    public static double startTimestamp = 0;
    public static int loadedPlayers = 0;
    public static PlayerState playerState = PlayerState.Disconnected;
    private static double raceStartIn;
    private double startTime;
    private double raceStartInTime;
    private double countdownTime;

    private void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        messagesGUI = GameObject.Find("Common_Messages").GetComponent<Text>();
        state = RaceState.PRE_START;
        // Each client announces itself to all clients, and every receiver increments its own
        // loadedPlayers count.
        photonView.RPC("ConfirmLoad", PhotonTargets.All);
        playerState = PlayerState.Connected;
        raceStartInTime = 30.0;
        countdownTime = 5.0;
        // PhotonNetwork.time is the server-synchronised clock, so timestamps built from it compare
        // the same way on every client.
        startTime = PhotonNetwork.time;

        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("Sart Master:");
        }
        else
        {
            Debug.Log("Start Other:");
        }
    }

    // Update is called once per frame
    void Update()
    {
        Debug.Log("race state: " + state);
        switch (state)
        {
            case RaceState.PRE_START:
                if (PhotonNetwork.isMasterClient)
                {
                    if (PhotonNetwork.playerList.Length > 1)
                    {
                        // Elapsed seconds are truncated before subtracting: 12.7 s after startTime
                        // gives 30 − 12 = 18.
                        raceStartIn = raceStartInTime - (int)(PhotonNetwork.time - startTime);
                        // Sent every frame so that non-master clients, which only display this
                        // value, stay current.
                        photonView.RPC("RaceStartTime", PhotonTargets.All, raceStartIn);
                        messagesGUI.text = "Waiting for more pilots" + "\n" + "Countdown starts in: " + raceStartIn + " secs.";
                        CheckCountdown();
                    }
                    else
                    {
                        messagesGUI.text = "Waiting for pilots to join";
                        // While the master is alone, startTime keeps moving forward, so the
                        // 30-second wait only counts from when another pilot is present.
                        startTime = PhotonNetwork.time;
                    }
                }
                else
                {
                    messagesGUI.text = "Waiting for more pilots" + "\n" + "Countdown starts in: " + raceStartIn + " secs.";
                }
                break;

            case RaceState.COUNTDOWN:
                // For positive remainders this shows the seconds rounded up: 4.3 s left shows 5,
                // and 0.2 s shows 1.
                messagesGUI.text = "Countdown: " + (1 + (int)(startTimestamp - PhotonNetwork.time));
                // The room is closed and hidden once the countdown begins; this is repeated on
                // every frame of the countdown.
                PhotonNetwork.room.IsOpen = false;
                PhotonNetwork.room.IsVisible = false;
                // Each client switches to RACING on its own once the synced clock passes the
                // shared timestamp, with no further RPC.
                if (PhotonNetwork.time >= startTimestamp)
                {
                    StartRace();
                }
                break;

            case RaceState.RACING:
                messagesGUI.text = "GO!";
                // Requires a Quadcopter_Dynamics component on the same GameObject; the lap label
                // replaces "GO!" when gate_crossed is 1.
                if (this.gameObject.GetComponent<Quadcopter_Dynamics>().gate_crossed == 1)
                {
                    messagesGUI.text = "Lap: " + (GamePlay.lapsFinished + 1).ToString();
                }
                break;

            case RaceState.FINISHED:
                messagesGUI.text = "Finish!";
                break;
        }
    }

    public void StartRace()
    {
        Debug.Log("Start");
        state = RaceState.RACING;
    }

    [PunRPC]
    public void ConfirmLoad()
    {
        loadedPlayers++;
    }

    [PunRPC]
    public void StartCountdown(double startTimestampReceive, PhotonMessageInfo info)
    {
        Debug.Log("Countdown Received from: " + info.sender);
        state = RaceState.COUNTDOWN;
        startTimestamp = startTimestampReceive;
    }

    [PunRPC]
    public void RaceStartTime(double raceStartingIn, PhotonMessageInfo info)
    {
        raceStartIn = raceStartingIn;
    }

    private void CheckCountdown()
    {
        // raceTime holds the seconds elapsed since startTime, which is reset while the master is
        // alone.
        raceTime = PhotonNetwork.time - startTime;

        bool timedOut = false;
        if (raceTime > raceStartInTime)
        {
            timedOut = true;
        }

        // A room of exactly four players starts the countdown before the wait times out.
        bool playerHasMaxed = PhotonNetwork.playerList.Length == 4;
        if (timedOut || playerHasMaxed)
        {
            if (PhotonNetwork.playerList.Length > 1)
            {
                // The start time is five seconds from now on the synced clock; receiving the RPC
                // moves each client out of PRE_START.
                photonView.RPC("StartCountdown", PhotonTargets.All, PhotonNetwork.time + countdownTime);
            }
            else
            {
                messagesGUI.text = "No one joined to race with.";
            }
        }
    }

    // <overrides>
    public override void OnPhotonPlayerDisconnected(PhotonPlayer disconnectedPlayer)
    {
        Debug.Log(disconnectedPlayer.NickName + " disconnected...");
        // Slots 1 to 4 of GamePlay.sortID are checked; a matching slot is cleared to 0 unless that
        // slot's race state is FINISHED, so finished players keep their entry.
        for (int i = 1; i <= 4; i++)
        {
            if ((GamePlay.sortID[i] == disconnectedPlayer.ID) && (GamePlay.raceStateAll[i] != RaceState.FINISHED))
            {
                GamePlay.sortID[i] = 0;
            }
        }
    }
}
