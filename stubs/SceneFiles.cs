// Stand-in for the scene and prefab files that are not in the repo: the scenes "UI" and
// "Scene_Main", the quad prefab "Quad_250" and the gate prefabs "Gate_Simple_Variant",
// "GateOther_Variant" and "GateSide_Variant". It builds their objects in code with blank
// placeholder art, holding and wiring what the files would: the objects the scripts find by name
// and the references set in the inspector. A reference the inspector would fill and nothing here
// names gets a plain object of its own, named after the field.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RC_Simulator;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static class SceneFiles
    {
        static readonly string[] sceneNames = { "Park", "Water Park", "Basement" };
        static readonly string[] trackNames = { "Track 1", "Track 2", "Track 3" };
        static readonly string[] lapNames = { "1 Lap", "5 Laps", "10 Laps" };

        /// <summary>Where the gates of the built-in tracks 1, 2 and 3 stand, in their order.</summary>
        static readonly Vector3[][] trackGates =
        {
            new[] { new Vector3(0f, 1f, 10f), new Vector3(0f, 1f, 20f), new Vector3(0f, 1f, 30f) },
            new[] { new Vector3(0f, 1f, 12f), new Vector3(12f, 2f, 24f), new Vector3(0f, 1f, 36f), new Vector3(-12f, 2f, 24f) },
            new[] { new Vector3(5f, 1f, 8f), new Vector3(15f, 3f, 16f), new Vector3(5f, 1f, 24f), new Vector3(-5f, 3f, 16f), new Vector3(-15f, 1f, 8f) }
        };

        internal static void BuildScene(string name)
        {
            if (name == "UI") BuildMenu();
            else if (name == "Scene_Main") BuildMain();
            else throw new ArgumentException("Scene '" + name + "' is not in the build.");
        }

        internal static GameObject BuildPrefab(string name)
        {
            if (name == "Quad_250") return BuildQuad();
            if (name == "Gate_Simple_Variant" || name == "GateOther_Variant" || name == "GateSide_Variant") return BuildGate(name);
            return null;
        }

        static void BuildMenu()
        {
            Node("DefaultsSettings", null).AddComponent<DefaultsSettings>();
            Transform canvas = Node("Canvas_Menu", null, typeof(Canvas)).transform;

            Script<Controller>("ControllerSettings", canvas, c =>
            {
                AutoWire(c);
                foreach (Slider s in new[] { c.throttleSlider, c.yawSlider, c.pitchSlider, c.rollSlider }) Range(s, -1f, 1f);
                foreach (Slider s in new[] { c.throttleRateGraphSlider, c.yawRateGraphSlider, c.pitchRateGraphSlider, c.rollRateGraphSlider }) Range(s, 0f, 2f);
                Options(c.inputModeSelected, "Mode 1", "Mode 2", "Mode 3", "Mode 4");
                c.CalibratePanel.SetActive(false);
            });

            Script<QuadSettings>("QuadSettings", canvas, q =>
            {
                AutoWire(q);
                Range(q.quadWeightSlider, 0.1f, 2f);
                Range(q.quadThrustSlider, 1f, 20f);
                Range(q.quadDragSlider, 0f, 1f);
                Range(q.quadPropPitchSlider, 0.05f, 0.3f);
                Range(q.quadMax_RPM_Slider, 5000f, 50000f);
                Range(q.quadCam_FOV_Slider, 40f, 120f);
                Range(q.quadCamTiltSlider, 0f, 60f);
                foreach (Slider s in new[] { q.quadPitch_P_Slider, q.quadPitch_I_Slider, q.quadPitch_D_Slider, q.quadRoll_P_Slider, q.quadRoll_I_Slider, q.quadRoll_D_Slider, q.quadYaw_P_Slider, q.quadYaw_I_Slider, q.quadYaw_D_Slider }) Range(s, 0f, 100f);
                foreach (Slider s in new[] { q.quadPitch_Rates_Slider, q.quadRoll_Rates_Slider, q.quadYaw_Rates_Slider }) Range(s, 1f, 30f);
                Options(q.quadModeDropdown, "Mode 0", "Mode 1", "Mode 2");
                Options(q.quadSenstivityDropdown, "Regular", "Intermediate", "Expert");
                Options(q.unitsDropdown, "Metric", "Imperial");
                Node("Label", q.quadEnable_PID_Toggle.transform).AddComponent<Text>();
            });

            Script<SceneTrackSelection>("SceneTrackSelection", canvas, s =>
            {
                AutoWire(s);
                Options(s.sceneSelection, sceneNames);
                Options(s.trackSelection, trackNames);
                Options(s.lapSelection, lapNames);
            });

            Script<NetworkManager>("NetworkManager", canvas, n =>
            {
                n.scene_name = "Scene_Main";
                n.roomListUI = Node("roomListUI", n.transform).AddComponent<Dropdown>();
                n.dropDown = n.roomListUI.transform;
                n.joinHiddenName = Node("joinHiddenName", n.transform).AddComponent<InputField>().transform;
                n.joinHiddenName.gameObject.SetActive(false);
                AutoWire(n);
                Options(n.sceneListUI, sceneNames);
                Options(n.trackListUI, trackNames);
                Options(n.totalLapsUI, lapNames);
                n.roomListUI.onValueChanged.AddListener(n.SelectDropDown);
                n.sceneListUI.onValueChanged.AddListener(n.SceneDropdownValueChanged);
                n.trackListUI.onValueChanged.AddListener(n.TrackDropdownValueChanged);
                n.totalLapsUI.onValueChanged.AddListener(n.LapsDropdownValueChanged);
            });

            // The quad on show in the menu, its propeller spinning.
            GameObject prop = Node("MenuPropeller", null, typeof(AudioSource));
            prop.AddComponent<Renderer>().materials = new[] { new Material(), new Material() };
            prop.AddComponent<Prop_Vfx>();
        }

        static void BuildMain()
        {
            new GameObject("Human_Camera", typeof(Camera)).transform.position = new Vector3(0f, 1.5f, -6f);

            // The flight HUD.
            GameObject hud = Node("CanvasHUD", null, typeof(Canvas));
            Node("Common_Messages", hud.transform).AddComponent<Text>();
            Script<ui_scripts>("HUD", hud.transform);
            Script<VR_Settings>("VR_Settings", null, v => v.CanvasHUD = hud);

            GameObject sticks = Node("Canvas_Joysticks", null, typeof(Canvas));
            Stick("MobileJoystickLeft", sticks.transform, 150f);
            Stick("MobileJoystickRight", sticks.transform, 1130f);

            // Scenery: the three scenes, with what moves in the park, and the water.
            GameObject park = new GameObject("Park");
            Script<rotate>("Windmill", park.transform);
            Script<Swing_Rotate>("Swing", park.transform, s => s.speed = 30f);
            GameObject waterPark = new GameObject("Water_Park");
            GameObject water = new GameObject("Water", typeof(Collider));
            water.tag = "water";
            water.transform.SetParent(waterPark.transform, false);
            GameObject basement = new GameObject("Basement");
            BuildTracks();

            // The track designer, off unless TrackDesigner.trackDesigner is set.
            GameObject trackCanvas = Node("Canvas_TrackDesigner", null, typeof(Canvas), typeof(UI.GraphicRaycaster));
            GameObject navCanvas = Node("Canvas_NavigateJoysticks", null, typeof(Canvas));
            GameObject designCamera = new GameObject("Camera_TrackDesigner", typeof(Camera));
            designCamera.transform.position = new Vector3(0f, 10f, -10f);
            designCamera.transform.rotation = Quaternion.Euler(30f, 0f, 0f);
            Navigate navigate = designCamera.AddComponent<Navigate>();
            navigate.enabled = false;
            navigate.leftStick = Stick("NavigateJoystickLeft", navCanvas.transform, 150f);
            navigate.rightStick = Stick("NavigateJoystickRight", navCanvas.transform, 1130f);
            navCanvas.SetActive(false);

            GameObject designer = Node("TrackDesigner", null, typeof(UI.GraphicRaycaster));
            designer.SetActive(false);
            TrackDesigner td = designer.AddComponent<TrackDesigner>();
            td.mainCanvas = hud;
            td.joystickCanvas = sticks;
            td.trackCanvas = trackCanvas;
            td.cameraTrackDesigner = designCamera;
            TrackDesignerProcessing p = designer.AddComponent<TrackDesignerProcessing>();
            p.gatesList = new CustomTrackDatabase();
            p.trackCanvas = trackCanvas;
            p.joystickCanvas = navCanvas;
            p.sceneDesignCamera = designCamera.GetComponent<Camera>();
            p.parkScene = park;
            p.waterparkScene = waterPark;
            p.basementScene = basement;
            AutoWire(p);
            foreach (Slider s in new[] { p.posXSlider, p.posYSlider, p.posZSlider, p.rotXSlider, p.rotYSlider, p.rotZSlider, p.scaleXSlider, p.scaleYSlider, p.scaleZSlider }) Range(s, -1f, 1f);
            Options(p.sceneSelectedDropdown, sceneNames);
            Options(p.orientationDropdown, "Position", "Rotation", "Scale", "Colour");
            foreach (GameObject hidden in new[] { p.rotationUI, p.scaleUI, p.colorUI, p.deleteFilePopup, p.confirmChangePopup, p.confirmExitPopup, p.ResetButton }) hidden.SetActive(false);
            designer.SetActive(true);

            Script<NetworkManager>("NetworkManager", null, n => n.scene_name = "Scene_Main");
        }

        /// <summary>The built-in tracks "Track_1" to "Track_3", all active as the file saves them; gates numbered as the designer numbers them.</summary>
        static void BuildTracks()
        {
            for (int t = 0; t < trackGates.Length; t++)
            {
                GameObject track = new GameObject("Track_" + (t + 1));
                for (int g = 1; g <= trackGates[t].Length; g++)
                {
                    GameObject gate = Object.Instantiate(Resources.Load<GameObject>("Gate_Simple_Variant"), trackGates[t][g - 1], Quaternion.identity, track.transform);
                    gate.name = "GateP_" + g;
                    gate.transform.GetChild(0).gameObject.name = "Gate_" + g;
                    gate.transform.GetChild(1).gameObject.name = "GateArrow_" + g;
                }
            }
        }

        /// <summary>A 0.6 kg, 250 mm quad: the flight scripts, four propellers and the camera rig.</summary>
        static GameObject BuildQuad()
        {
            GameObject quad = new GameObject("Quad_250", typeof(PhotonView));
            Rigidbody rb = quad.AddComponent<Rigidbody>();
            rb.mass = 0.6f;
            rb.inertiaTensor = new Vector3(0.00325f, 0.00625f, 0.00325f);
            quad.AddComponent<Collider>();
            quad.AddComponent<Quadcopter_Dynamics>();
            quad.AddComponent<Controller_Board>();
            quad.AddComponent<GamePlay>();
            quad.AddComponent<GamePlayOffline>();
            quad.AddComponent<RaceControl>();
            quad.AddComponent<External_Forces>();
            CameraSettings cameraSettings = quad.AddComponent<CameraSettings>();

            string[] names = { "Prop_FL", "Prop_FR", "Prop_BL", "Prop_BR" };
            for (int i = 0; i < 4; i++)
            {
                GameObject prop = new GameObject(names[i], typeof(AudioSource));
                prop.transform.SetParent(quad.transform, false);
                prop.transform.localPosition = new Vector3(i % 2 == 0 ? -0.088f : 0.088f, 0.02f, i < 2 ? 0.088f : -0.088f);
                // The propeller's z axis, on which it spins and pushes, points up.
                prop.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
                prop.AddComponent<Renderer>().materials = new[] { new Material(), new Material() };
                Propeller_Thrust thrust = prop.AddComponent<Propeller_Thrust>();
                thrust.Quad = quad.transform;
                thrust.is_clockwise = i == 0 || i == 3;
            }

            GameObject rig = new GameObject("CameraRig");
            rig.transform.SetParent(quad.transform, false);
            rig.AddComponent<Disable_Head_Tracking>().Cam_Parent = quad.transform;
            GameObject cam = new GameObject("QuadCamera", typeof(Camera));
            cam.transform.SetParent(rig.transform, false);
            cameraSettings.quadCamera = cam.GetComponent<Camera>();
            return quad;
        }

        /// <summary>A gate: the root with its renderer, the gate body (tagged, layer 11) and the arrow.</summary>
        static GameObject BuildGate(string name)
        {
            GameObject gate = new GameObject(name);
            gate.AddComponent<Renderer>();
            gate.transform.localScale = new Vector3(100f, 100f, 100f);
            GameObject body = new GameObject("Gate", typeof(Collider));
            body.GetComponent<Collider>().isTrigger = true;
            body.tag = "gates";
            body.layer = 11;
            body.transform.SetParent(gate.transform, false);
            GameObject arrow = new GameObject("Arrow", typeof(Renderer));
            arrow.transform.SetParent(gate.transform, false);
            return gate;
        }

        static JoystickOnScreen Stick(string name, Transform canvas, float x)
        {
            GameObject stick = Node(name, canvas);
            stick.transform.position = new Vector3(x, 150f, 0f);
            return stick.AddComponent<JoystickOnScreen>();
        }

        static GameObject Node(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
            go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>
        /// Adds a script as a scene file holds it: its references wired before it wakes, the named
        /// ones by wire (which calls AutoWire first where it sets up the plain ones).
        /// </summary>
        static T Script<T>(string name, Transform parent, Action<T> wire = null) where T : MonoBehaviour
        {
            GameObject go = Node(name, parent);
            go.SetActive(false);
            T script = go.AddComponent<T>();
            wire?.Invoke(script);
            AutoWire(script);
            go.SetActive(true);
            return script;
        }

        /// <summary>Gives each empty public reference of the script a plain object named after it.</summary>
        static void AutoWire(MonoBehaviour script)
        {
            foreach (FieldInfo f in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                {
                    var items = (Array)f.GetValue(script);
                    for (int i = 0; i < items.Length; i++)
                        if (items.GetValue(i) == null) items.SetValue(Make(f.FieldType.GetElementType(), f.Name + i, script.transform), i);
                }
                else if (typeof(Object).IsAssignableFrom(f.FieldType) && (Object)f.GetValue(script) == null)
                    f.SetValue(script, Make(f.FieldType, f.Name, script.transform));
            }
        }

        static Object Make(Type type, string name, Transform parent)
        {
            GameObject go = Node(name, parent);
            if (type == typeof(GameObject)) return go;
            if (type == typeof(Transform)) return go.AddComponent<Text>().transform;
            return go.AddComponent(type);
        }

        static void Range(Slider slider, float min, float max)
        {
            slider.minValue = min;
            slider.maxValue = max;
        }

        static void Options(Dropdown dropdown, params string[] options)
        {
            dropdown.ClearOptions();
            dropdown.AddOptions(options.ToList());
        }
    }
}
