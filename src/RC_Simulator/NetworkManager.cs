using System;
using System.Collections.Generic;
using System.Collections;
using Photon;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;
using UnityEngine.SceneManagement;
using ExitGames.Client.Photon;

namespace RC_Simulator
{
    /// <summary>
    /// Drives the lobby UI from Photon callbacks, carries the room's scene, track and lap settings
    /// into the race scene, and spawns the local vehicle there.
    /// </summary>
    public class NetworkManager : PunBehaviour
    { 
        // we use thi instance to get components and component functions from other scripts on the network
        public static NetworkManager instance;    
        private const string version = "0.1";
        private RoomInfo[] roomsList; //rooms list same variable used to upadate the rooms list

        //enable network for true and false to prevent touches if cliecking on disable network
        //we can always start with offline and connect by clicking start network button
        public bool network_enabled;

        public static GameObject localPlayer;

        //This scene name will be used to go to main scene where we spawn the car which is defined in OnSceneLoaded
        //and scene should be added on build file to work
        public string scene_name; 

        //UI References populated in Unity by dragging right components.
        public Dropdown roomListUI;    //room list where items are populated
        public Dropdown sceneListUI;
        public Dropdown trackListUI;
        public Dropdown totalLapsUI;
        public InputField createRoomName;
        public Transform joinHiddenName;
        public Transform dropDown;
        public Transform enableNetworkButton;
        public Transform disableNetworkButton;
        public Transform multiplayerSettingsGroup; //Game Settings will be shown only in Multiplayer Group only.
        public GameObject EnableProWarning;
        public Text errorJoiningCreatingRoomText;

        //shown by quick messages on screen if there was any error joining or creating a room
        public static string errorJoiningCreatingRoom;

        //room name we want to join from our rooms list. populated on OnReceivedRoomListUpdate
        private List<string> roomName = new List<string>();
        private List<string> roomNameCustomDefinition = new List<string>();
        private List<string> roomNameCustomDisplay = new List<string>();
        private string roomNameToJoin;
        private string roomNameToJoinDisplay;

        //player is spawned at spawn point, we store the index of spawnpoint where we got positioned vector3
        public static int mySpawnPointInt;

        //Positions of Cars on Start
        public static Vector3 mySpawnPoint = new Vector3(0,0.5f, 0);

        //This stores player position and name for updating in ui manager along with other ui parameters
        public static string[] sceneSelectedName = new string[20];
        public static string[] playerPositionAndName = new string[5];
        public PlayerState playerState = PlayerState.Disconnected;
        private ExitGames.Client.Photon.Hashtable roomCustomProperties = new ExitGames.Client.Photon.Hashtable();

        //it is used to make room hidden or not
        //its value is assigned via Hidden_Check function
        private bool hidden;
        private bool joinHidden;
        private int total_Rooms;
        private int hidden_Rooms;

        public static int sceneSelected; //Updated by SceneDropdownValueChanged
        public static int trackSelected; //Updated by TrackDropdownValueChanged
        public static int totalLaps; //Updated by LapsDropdownValueChanged
        private int sceneTempInt;
        private int trackTempInt;
        


        private void Awake()
        {
            // Set in Awake so it is already in place before Connect_Server can start a connection.
            PhotonNetwork.automaticallySyncScene = true;
        }

        private void Start()
        {
            // These defaults of 1 match the free combination in CheckPro, so the pro warning stays
            // hidden until another scene or track is picked. The race scene keeps the room's values.
            if (SceneManager.GetActiveScene().name == "UI")
            {
                sceneSelected = 1;
                trackSelected = 1;
                totalLaps = 1;
            }
            errorJoiningCreatingRoom = "";
            scene_name = "Scene_Main";
            
            AssignSceneNamesToArray(); //This will initialize scence names in array
            EnableProWarning.SetActive(false);
        }

        void Update()
        {
            errorJoiningCreatingRoomText.text = errorJoiningCreatingRoom;
            // The enable button is only updated in the "UI" scene; in other scenes it keeps
            // whatever state it last had.
            if (SceneManager.GetActiveScene().name == "UI" && PhotonNetwork.connectionState == ConnectionState.Disconnected)
            {
                enableNetworkButton.gameObject.SetActive(true);
            }
            else if(SceneManager.GetActiveScene().name == "UI" && PhotonNetwork.connectionState == ConnectionState.Connected)
            {
                enableNetworkButton.gameObject.SetActive(false);
            }

            //if enable network button is active, it means we are currently disabled, and hence we will hide disable network button
            if (enableNetworkButton.gameObject.activeSelf)
            {
                disableNetworkButton.gameObject.SetActive(false);
            }
            else
            {
                disableNetworkButton.gameObject.SetActive(true);
            }

            if (PhotonNetwork.insideLobby)
            {
                multiplayerSettingsGroup.gameObject.SetActive(true);
            }
            else
            {
                multiplayerSettingsGroup.gameObject.SetActive(false);
            }

        }
        //very important when we connect we call this 
        public void Connect_Server()
        {
            network_enabled = true; //this is used for displaying the UI
            PhotonNetwork.ConnectUsingSettings(version);

        }

        /// <summary>
        /// Returns true when pro is enabled, or for the free pair scene 1 with track 1 only. For
        /// example, (1,2) or (2,1) return false without pro.
        /// </summary>
        private bool CheckPro(int sce, int tra)
        {
            bool pro = false;
            if (PlayFabAuthenticator.EnablePro == true)
            {
                pro = true;
            }
            else if(sce == 1 && tra == 1)
            {
                pro = true;
            }
            else
            {
                pro = false;
            }
            return pro;
        }
        public void CheckProBeforeCreatingRoom()
        {
            //if Pro Variable is enabled or Selection is Free
            if (CheckPro(sceneSelected,trackSelected) == true)
            {
                EnableProWarning.SetActive(false);
                create_room();
            }
            else
            {
                EnableProWarning.SetActive(true);
            }
        }

        //This function is used for creating a room
        public void create_room()
        {
            
                errorJoiningCreatingRoom = "";
                // An empty name becomes "New Room", so a second empty-named create collides with
                // the first and ends in OnPhotonCreateRoomFailed.
                if (createRoomName.text == "")
                {
                    createRoomName.text = "New Room";
                }

                Debug.Log("Create Room Executed " + createRoomName.text);

                // Four players match the four grid slots in SpawnPlayer, which would index past
                // its array with a fifth player.
                RoomOptions room_options = new RoomOptions()
                {
                    MaxPlayers = 4,

                };
                // Invisible rooms are not in the lobby list and can only be joined by typing their
                // exact name in joinHiddenName.
                if (hidden) //if hidden tick is made
                    room_options.IsVisible = false;

                // The keys "S", "T" and "N" are read back in OnJoinedRoom and
                // OnReceivedRoomListUpdate; renaming one means renaming it everywhere.
                room_options.CustomRoomProperties =
                    new ExitGames.Client.Photon.Hashtable { { "S", sceneSelected }, { "T", trackSelected }, { "N", totalLaps } };
                // Only properties named here reach lobby clients in the room list, so a key left
                // out would read as missing there.
                room_options.CustomRoomPropertiesForLobby = new[] { "S", "T", "N" }; // this is only for OnReceivedRoomListUpdate() This values will be received by others on list update

                PhotonNetwork.CreateRoom(createRoomName.text, room_options, null);

            
            
        }

        public override void OnCreatedRoom()
        {
            Debug.Log("Room Created Executed: " + PhotonNetwork.room);
        }

        public void join_or_create_room()
        {
            Debug.Log("Join Create Room Executed");
            errorJoiningCreatingRoom = ""; //reset this text in text component
            if (PhotonNetwork.room == null)
            {

                RoomOptions room_options = new RoomOptions()
                {
                    MaxPlayers = 4,

                };
                // A room made here carries the same settings as one from create_room, which
                // OnJoinedRoom reads back.
                room_options.CustomRoomProperties =
                    new ExitGames.Client.Photon.Hashtable { { "S", sceneSelected }, { "T", trackSelected }, { "N", totalLaps } };
                room_options.CustomRoomPropertiesForLobby = new[] { "S", "T", "N" };

                PhotonNetwork.JoinOrCreateRoom(createRoomName.text, room_options, null);
            }

        }

        public void join_room()
        {
            bool passed = false;
            roomNameToJoinDisplay = roomListUI.captionText.text;
            Debug.Log(roomNameToJoinDisplay);
            // The "ONLY" suffix is the " / PRO ONLY" text that OnReceivedRoomListUpdate appends,
            // so this check depends on that text staying last in the caption.
            if (roomNameToJoinDisplay.EndsWith("ONLY"))
            {
                if (PlayFabAuthenticator.EnablePro == true)
                {
                    EnableProWarning.SetActive(false);
                    passed = true;
                }
                else
                {
                    EnableProWarning.SetActive(true);
                    passed = false;
                }

            }
            else
            {
                EnableProWarning.SetActive(false);
                passed = true;
            }

            if (passed == true)
            {
                Debug.Log("Join Room Executed " + roomNameToJoin);
                errorJoiningCreatingRoom = ""; //reset this text in text component
                // A hidden join uses the typed name and ignores the dropdown selection.
                if (joinHidden)
                {
                    Debug.Log("Join Hidden Room Executed " + joinHiddenName.gameObject.GetComponent<InputField>().text);
                    PhotonNetwork.JoinRoom(joinHiddenName.gameObject.GetComponent<InputField>().text);
                }
                else
                {
                    // roomNameToJoin is set by OnReceivedRoomListUpdate or SelectDropDown, and
                    // stays null until one of them runs.
                    if (roomNameToJoin != "" && roomNameToJoin != null) //if roomNameToJoin has no value it gives null ref error
                    {
                        PhotonNetwork.JoinRoom(roomNameToJoin);
                    }
                    else
                    {
                        Debug.Log("No Room Present");
                    }
                }

            }
            
        }


        public void OnJoinedRoom()
        {
            Debug.Log("Joined Room " + PhotonNetwork.room);

            Room room = PhotonNetwork.room; //Getting Custom Room Properties back after making choices.
            // The room's values overwrite the local choices. A missing key converts from null to
            // 0, and CheckPro treats scene 0 as pro-only.
            sceneSelected = Convert.ToInt32(room.CustomProperties["S"]);
            trackSelected = Convert.ToInt32(room.CustomProperties["T"]);
            totalLaps = Convert.ToInt32(room.CustomProperties["N"]);
            Debug.Log("Custom Room Properties Received " + room.Name + "Scene: " + room.CustomProperties["S"] + "Track: " + room.CustomProperties["T"]  + "Total Laps: " + room.CustomProperties["N"]);
            Debug.Log("Custom Room Properties Assigned to Variables " + room.Name + "Scene: " + sceneSelected + "Track: " + trackSelected + "Total Laps: " + totalLaps);

            createRoomName.text = ""; //reset this text in text component

            // Only the master client checks pro here and loads the race scene.
            if (PhotonNetwork.isMasterClient)
            {
                
                //if Pro Variable is enabled or Selection is Free
                if (CheckPro(sceneSelected, trackSelected) == true)
                {
                    Debug.Log("Passed");
                    EnableProWarning.SetActive(false);
                    // LoadLevel, so that automaticallySyncScene takes the pilots who join there too.
                    PhotonNetwork.LoadLevel(scene_name);
                }
                else
                {
                    Debug.Log("Failed");
                    EnableProWarning.SetActive(true);
                    // Leaving raises OnLeftRoom, which reloads the "UI" scene.
                    PhotonNetwork.LeaveRoom(true);
                }

            }
        }
        public void OnPhotonJoinRoomFailed(object[] codeAndMsg) //codeAndMsg[0] is code. codeAndMsg[1] is message.
        {
            Debug.Log("Join Failed Reason Short: " + codeAndMsg[0]);
            Debug.Log("Join Failed Reason Long: " + codeAndMsg[1]);

            // This text stays until the next create or join clears it.
            errorJoiningCreatingRoom = codeAndMsg[1].ToString(); //this is reset when any new room create or join executes
            
        }
        public void OnPhotonCreateRoomFailed(object[] codeAndMsg) //codeAndMsg[0] is code. codeAndMsg[1] is message.
        {
            Debug.Log("Create Failed Reason Short: " + codeAndMsg[0]);
            Debug.Log("Create Failed Reason Long: " + codeAndMsg[1]);

            // 32766 is the code Photon returns when a room with that name already exists.
            if (codeAndMsg[0].ToString().Contains("32766"))
            {
                errorJoiningCreatingRoom = "Room name is being used now. Use another name for to create new room.";
            }
            else
            {
                errorJoiningCreatingRoom = codeAndMsg[1].ToString();

            }

        }


        public void OnLeftRoom()
        {
            SceneManager.LoadScene("UI"); //Loads UI where we can change settings, change scene and move to track
        }

        public void OnReceivedRoomListUpdate()
        {
            roomsList = PhotonNetwork.GetRoomList();
            
            Debug.Log("room List exucuted " + roomsList);
            // All three lists are rebuilt together, so index i in roomName matches dropdown option
            // i.
            roomName.Clear();
            roomNameCustomDefinition.Clear();
            roomNameCustomDisplay.Clear();

            int m_hidden = 0;

            roomListUI.ClearOptions(); //clear all the content from Dropdown list component

            foreach (RoomInfo room in PhotonNetwork.GetRoomList())
            {

                int sceneInt = Convert.ToInt32(room.CustomProperties["S"]);
                // A scene id outside the name array gives null, which shows as an empty name in
                // the label.
                string Scene = (sceneInt >= 0 && sceneInt < sceneSelectedName.Length) ? sceneSelectedName[sceneInt] : null;
                string track = Convert.ToString(room.CustomProperties["T"]);
                string totallaps = Convert.ToString(room.CustomProperties["N"]);
                sceneTempInt = Convert.ToInt32(room.CustomProperties["S"]);
                trackTempInt = Convert.ToInt32(room.CustomProperties["T"]);
                string ProOnly = "";

                // The label uses this client's own pro flag, so a player with pro never sees " /
                // PRO ONLY".
                if (CheckPro(sceneTempInt, trackTempInt) == false)
                {
                    ProOnly = " / PRO ONLY";
                }
                else
                {
                    ProOnly = "";
                }
                
                roomName.Add(room.Name);
                roomNameCustomDefinition.Add(" / " + Scene + " / Track " + track + " / Laps " + totallaps + ProOnly);

                Debug.Log("Room List Updated: " + room.Name + " : " + Scene + " " + track + " " + totallaps + ProOnly);
            }

            // m_hidden stays 0 in this method, so roomCount equals roomName.Count.
            int roomCount = roomName.Count + m_hidden;

            for (int i = 0; i < roomCount; i++)
            {
                roomNameCustomDisplay.Add(roomName[i] + roomNameCustomDefinition[i]);
            }

            roomListUI.AddOptions(roomNameCustomDisplay); //populate the rooom list

            // With no rooms, roomNameToJoin keeps its previous value. Otherwise it defaults to the
            // first room listed, the one the caption shows once the options are rebuilt.
            if (roomCount - m_hidden >= 1)
            {
                roomNameToJoin = roomName[0];
            }

            total_Rooms = roomCount;
            hidden_Rooms = m_hidden;

            Debug.Log("Total Rooms " + roomCount + " Hidden " + m_hidden);
        }

        //joined lobby means online automatically and we dont have show online button
        public void OnJoinedLobby()
        {
            Debug.Log("Lobby Joined");
            enableNetworkButton.gameObject.SetActive(false);
        }

        public void OnConnectedToMaster()
        {
            Debug.Log("Master Connected");
        }

        public void OnLeftLobby()
        {
             Debug.Log("Lobby Left");
        }

        //This is called when the connection to the Photon Cloud is lost
        public void OnDisconnectedFromPhoton()
        {
            Debug.Log("Master Disconnected");

            // The player is only sent back to the lobby scene when the race scene is active.
            if (SceneManager.GetActiveScene().name == scene_name)
            {
                SceneManager.LoadScene("UI");
            }
            playerState = PlayerState.Disconnected;
        }
        
        private void OnEnable()
        {
            Debug.Log("On Enabled Called");
            // Subscribing is paired with removal in OnDisable, so a disabled instance gets no
            // scene-load calls.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnDisable()
        {
            Debug.Log("On Disabled Called");
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            //spawning allowed only after joinedroom is reached
            if (PhotonNetwork.inRoom == false)
                return;

            if (scene.name == scene_name)
            {
                SpawnPlayer();
                playerState = PlayerState.Connected;
                Debug.Log("Player " + PhotonNetwork.player);
            }
        }
        //all the spawning is done here
        private void SpawnPlayer()
        {
            //this array stores values of positions w.r.t. the cars width
            Vector3[] pos = new Vector3[4] { new Vector3(1, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0, 0.5f, 0), new Vector3(-0.5f, 0.5f, 0) };

            // The grid slot is the lowest of 1 to 4 that no other pilot holds in its "P" property,
            // so a pilot who joins after another left does not spawn on a pilot still there. For
            // example, slot 3 is pos[2] = (0, 0.5, 0). playerPositionAndName has 5 entries, so
            // slot 0 is never written.
            int index = 1; //each player has diff index in the array
            while (PhotonNetwork.otherPlayers.Any(p => Convert.ToInt32(p.CustomProperties["P"]) == index))
            {
                index++;
            }
            PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "P", index } });
            mySpawnPointInt = index;

            mySpawnPoint = pos[mySpawnPointInt - 1];

            playerPositionAndName[index] = PhotonNetwork.player.NickName;

            // PhotonNetwork.Instantiate loads the prefab by name from a Resources folder, so
            // "Quad_250" must exist there.
            PhotonNetwork.Instantiate("Quad_250", mySpawnPoint, Quaternion.identity, 0); 
        }

        //here whenever a drop down is selected the room name to join is assigned
        public void SelectDropDown(int index)
        {
            // The index is the dropdown option, which matches roomName order from
            // OnReceivedRoomListUpdate.
            roomNameToJoin = roomName[index];
            Debug.Log("Select Drop Down Executed " + roomNameToJoin);
        }

        public void Hidden_Check(bool h)
        {
            hidden = h;
            Debug.Log("Hidden " + hidden.ToString());
        }

        public void Join_Hidden_Check(bool hi)
        {
            joinHidden = hi;
            if (joinHidden)
            {
                joinHiddenName.gameObject.SetActive(true);
                dropDown.gameObject.SetActive(false);
            }
            else
            {
                joinHiddenName.gameObject.SetActive(false);
                dropDown.gameObject.SetActive(true);
            }
            Debug.Log("Join Hidden " + joinHidden.ToString());
        }
        //Set Custom Properties
        void SetCustomProperties(Room room, int sceneN, int trackN)
        {


            // Hashtable.Add throws if the key is already present.
            room.CustomProperties.Add("S", sceneN);
            room.CustomProperties.Add("T", trackN);

        }

        public void OnPhotonCustomRoomPropertiesChanged(System.Collections.Hashtable propertiesThatChanged)
        {
        }


        public void AssignSceneNamesToArray()
        {
            // Index 0 is left null because scene ids start at 1, from dropdown value + 1.
            sceneSelectedName[1] = "Park";
            sceneSelectedName[2] = "Water Park";
            sceneSelectedName[3] = "Basement";
        }
        public void SceneDropdownValueChanged(int index)
        {
            

            // The dropdown is zero-based and scene ids are one-based, so value 0 gives scene 1,
            // "Park".
            sceneSelected = sceneListUI.value + 1;
            Debug.Log("Scene Vale Changed: " + index + " " + sceneListUI.value);
        }
        public void TrackDropdownValueChanged(int index)
        {
            trackSelected = trackListUI.value + 1;
        }
        public void LapsDropdownValueChanged(int index)
        {
            // Value 0 gives 1 lap, 1 gives 5 and 2 gives 10. Any other value leaves totalLaps
            // unchanged.
            switch (totalLapsUI.value)
            {
                case 0:
                    totalLaps = 1;
                    break;
                case 1:
                    totalLaps = 5;
                    break;
                case 2:
                    totalLaps = 10;
                    break;
            }
            Debug.Log("Total Laps Value Changed: " + index + " " + totalLaps);
        }

        public static void ExitScene()
        {
            // OnLeftRoom then loads the "UI" scene.
            PhotonNetwork.LeaveRoom(); //this should trigger onleftroom
        }

        public void DisconnectPhotonNetwork()
        {
            PhotonNetwork.Disconnect();
        }
    }
}
