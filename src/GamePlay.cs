using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using RC_Simulator;

/// <summary>
/// On the quad: counts this pilot's gates and laps and, online, sends its progress to every pilot
/// by RPC, keeps the standings from what all of them send, sets the finishing place and carries
/// the chat.
/// </summary>
public class GamePlay : Photon.PunBehaviour
{
    public Vector3 myStartPosition;
    public static int lapsFinished;

    // The standings, first to fourth.
    public static string Pl1Name, Pl1GateNumber, Pl1Time, Pl1Lap;
    public static string Pl2Name, Pl2GateNumber, Pl2Time, Pl2Lap;
    public static string Pl3Name, Pl3GateNumber, Pl3Time, Pl3Lap;
    public static string Pl4Name, Pl4GateNumber, Pl4Time, Pl4Lap;
    /// <summary>Slots 1 to 4: the pilots' player IDs in standing order, and their states.</summary>
    public static int[] sortID = new int[5];
    public static RaceState[] raceStateAll = new RaceState[5];
    /// <summary>This pilot's finishing place, 0 until it finishes.</summary>
    public static int playerPosition;

    public static string globalChatSend = "";
    public static string globalChatReceived = "";
    public static bool sendGlobalChat;

    private class Progress
    {
        public string name;
        public int gate;
        public int lap;
        public double time;
        public RaceState state;
    }

    private Dictionary<int, Progress> pilots = new Dictionary<int, Progress>();
    private Quadcopter_Dynamics quadDynamics;
    private int totalGates;
    private int lastGate;
    private int gateSeen;
    private string progressSent = "";

    void Start()
    {
        myStartPosition = transform.position;
        quadDynamics = GetComponent<Quadcopter_Dynamics>();
        ShowSceneAndTrack(NetworkManager.sceneSelected, NetworkManager.trackSelected);
        totalGates = GameObject.FindGameObjectsWithTag("gates").Length;
        lapsFinished = 0;
        playerPosition = 0;
        globalChatReceived = "";
        Standings();
    }

    void Update()
    {
        CountGates();
        if (OfflineMode.offlineMode)
        {
            return;
        }
        if (RaceControl.state == RaceState.RACING && lapsFinished >= NetworkManager.totalLaps)
        {
            RaceControl.state = RaceState.FINISHED;
            playerPosition = 1 + pilots.Count(p => p.Key != PhotonNetwork.player.ID && p.Value.state == RaceState.FINISHED);
        }
        SendProgress();
        if (sendGlobalChat)
        {
            sendGlobalChat = false;
            photonView.RPC("ReceiveChat", PhotonTargets.All, PhotonNetwork.player.NickName + ": " + globalChatSend);
        }
    }

    /// <summary>
    /// Shows only the chosen scenery (1 Park, 2 Water Park, 3 Basement) and built-in track, as
    /// TrackDesignerProcessing switches sceneries; track 0, a custom track, shows none of them.
    /// "Scene_Main" holds them all active.
    /// </summary>
    public static void ShowSceneAndTrack(int scene, int track)
    {
        string[] sceneries = { "Park", "Water_Park", "Basement" };
        for (int i = 1; i <= 3; i++)
        {
            GameObject.Find(sceneries[i - 1])?.SetActive(scene == i);
            GameObject.Find("Track_" + i)?.SetActive(track == i);
        }
    }

    /// <summary>
    /// Gates count in order from gate 1; passing gate 1 again after the track's last gate ends a
    /// lap. A gate out of order counts nothing.
    /// </summary>
    void CountGates()
    {
        int gate = quadDynamics.gate_crossed;
        if (gate == gateSeen)
        {
            return;
        }
        gateSeen = gate;
        if (gate == 1 && lastGate == totalGates && totalGates > 0)
        {
            lapsFinished++;
            lastGate = 1;
        }
        else if (gate == lastGate + 1)
        {
            lastGate = gate;
        }
    }

    /// <summary>Sends gate, lap, race time since the start and state whenever one of them changes.</summary>
    void SendProgress()
    {
        string progress = lastGate + "/" + lapsFinished + "/" + RaceControl.state;
        if (progress == progressSent)
        {
            return;
        }
        progressSent = progress;
        double raceTime = RaceControl.state >= RaceState.RACING ? PhotonNetwork.time - RaceControl.startTimestamp : 0.0;
        photonView.RPC("ReceiveProgress", PhotonTargets.All, lastGate, lapsFinished, raceTime, (int)RaceControl.state);
    }

    [PunRPC]
    public void ReceiveProgress(int gate, int lap, double raceTime, int state, PhotonMessageInfo info)
    {
        pilots[info.sender.ID] = new Progress { name = info.sender.NickName, gate = gate, lap = lap, time = raceTime, state = (RaceState)state };
        Standings();
    }

    [PunRPC]
    public void ReceiveChat(string line)
    {
        globalChatReceived += line + "\n";
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        Standings();
    }

    /// <summary>
    /// More laps first, then the higher gate, then the shorter time. A pilot who left is dropped
    /// unless finished, as RaceControl clears its slot.
    /// </summary>
    void Standings()
    {
        List<int> inRoom = PhotonNetwork.playerList.Select(p => p.ID).ToList();
        List<KeyValuePair<int, Progress>> order = pilots.Where(p => inRoom.Contains(p.Key) || p.Value.state == RaceState.FINISHED)
            .OrderByDescending(p => p.Value.lap).ThenByDescending(p => p.Value.gate).ThenBy(p => p.Value.time).ToList();
        for (int i = 1; i <= 4; i++)
        {
            Progress p = i <= order.Count ? order[i - 1].Value : null;
            sortID[i] = p != null ? order[i - 1].Key : 0;
            raceStateAll[i] = p != null ? p.state : RaceState.PRE_START;
            SetStanding(i, p?.name ?? "", p?.gate.ToString() ?? "", p?.time.ToString("F2") ?? "", p?.lap.ToString() ?? "");
        }
    }

    static void SetStanding(int slot, string name, string gate, string time, string lap)
    {
        switch (slot)
        {
            case 1: Pl1Name = name; Pl1GateNumber = gate; Pl1Time = time; Pl1Lap = lap; break;
            case 2: Pl2Name = name; Pl2GateNumber = gate; Pl2Time = time; Pl2Lap = lap; break;
            case 3: Pl3Name = name; Pl3GateNumber = gate; Pl3Time = time; Pl3Lap = lap; break;
            case 4: Pl4Name = name; Pl4GateNumber = gate; Pl4Time = time; Pl4Lap = lap; break;
        }
    }
}
