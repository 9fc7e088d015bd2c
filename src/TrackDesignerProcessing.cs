/*
 * Runs a track editor in which gates are spawned from prefabs, selected, moved, rotated, scaled
 * and recoloured, and saved to or loaded from XML files. Two parallel arrays hold the track: gates
 * keeps the serialisable data for each gate and gatesObj the spawned objects. Both are indexed by
 * gate number from 1, so slot 0 is a placeholder and one spare slot follows the last gate.
 * Buttons, dropdowns and input fields call the public methods. Update applies slider and typed
 * edits to the selected gate every frame and then handles clicks in the scene. Edits write the
 * data entry first and then copy it onto the object, so what is saved matches what is shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Implements IPointerClickHandler only to log clicks on the object it sits on; selection of gates
/// in the scene goes through SelectObject instead.
/// </summary>
public class TrackDesignerProcessing : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// Gate number of the current selection, from 1 to totalGates, or 0 when nothing is selected;
    /// the per-frame edit methods do nothing while it is 0.
    /// </summary>
    public int gateSelected;
    /// <summary>
    /// Count of gates. After Start, CreateGate, DeleteGate and DeleteAllGates, and after OpenGates
    /// loads a file of two or more entries, gates and gatesObj have totalGates + 2 slots.
    /// </summary>
    public int totalGates;
    /// <summary>
    /// Container handed to the XmlSerializer. SaveGates fills its list from gates, so it must
    /// reference an object before the first save, and OpenGates replaces it with what was read.
    /// </summary>
    public CustomTrackDatabase gatesList;

    /// <summary>
    /// Data for each gate, indexed by gate number: slot 0 is a placeholder and the last slot a
    /// spare, so two gates occupy a length of four. The whole array, placeholder and spare
    /// included, is what SaveGates writes.
    /// </summary>
    public CustomTrackEntry[] gates = new CustomTrackEntry[2];
    /// <summary>
    /// Spawned objects, kept in step with gates; an object moves between slots whenever its data
    /// entry does, and RenameGates names it after its slot.
    /// </summary>
    public GameObject[] gatesObj = new GameObject[2];
    /// <summary>
    /// Spawn point for new and loaded gates.
    /// </summary>
    Vector3 newObjectPlacement = new Vector3(0, 0, 2);
    /// <summary>
    /// Base orientation of every gate prefab; stored rotations are offsets added to it, so a saved
    /// rotation of zero means the prefab's spawn orientation.
    /// </summary>
    Quaternion newObjectRotation = Quaternion.Euler(-90, 180, 0);

    public InputField gateNumberInput;
    public Button selectButton;
    public Button changeButton;

    public int sceneSelected;
    public Dropdown sceneSelectedDropdown;
    public GameObject parkScene;
    public GameObject waterparkScene;
    public GameObject basementScene;

    public Dropdown orientationDropdown;
    public GameObject positionUI;
    public GameObject rotationUI;
    public GameObject scaleUI;
    public GameObject colorUI;
    public GameObject trackCanvas;

    public Slider posXSlider;
    public Slider posYSlider;
    public Slider posZSlider;
    public InputField posXInput;
    public InputField posYInput;
    public InputField posZInput;
    /// <summary>
    /// Change per second for each unit of slider value, applied in UpdatePosition; rotSpeed and
    /// scaleSpeed below work the same way for degrees and scale.
    /// </summary>
    public float posSpeed = 2.5f;
    public Slider rotXSlider;
    public Slider rotYSlider;
    public Slider rotZSlider;
    public InputField rotXInput;
    public InputField rotYInput;
    public InputField rotZInput;
    public float rotSpeed = 25;
    public Slider scaleXSlider;
    public Slider scaleYSlider;
    public Slider scaleZSlider;
    public InputField scaleXInput;
    public InputField scaleYInput;
    public InputField scaleZInput;
    public float scaleSpeed = 1;
    public Slider colorRSlider;
    public Slider colorGSlider;
    public Slider colorBSlider;

    public Button openPopupButton;
    public GameObject openFilePopup;
    public Dropdown openFileDropdown;
    public Button savePopupButton;
    public GameObject saveFilePopup;
    public InputField saveFileInput;
    public GameObject deleteFilePopup;
    public Text deleteFileName;
    public Button deleteFilePopupButton;

    /// <summary>
    /// Prefix of every track file; save, list, delete and open all build or match names with it, so
    /// a track called loop is stored as gates_loop.xml.
    /// </summary>
    string gateNamePrefix = "gates_";

    public GameObject joystickCanvas;
    public GameObject LeftCanvas;
    public GameObject RightCanvas;
    public GameObject OpenButton;
    public GameObject SaveButton;
    public GameObject ResetButton;

    public GameObject confirmChangePopup;
    public GameObject confirmExitPopup;

    public Text heading;

    /// <summary>
    /// Gate whose colour was last loaded into the colour sliders; UpdateColor compares against it
    /// so the sliders are reloaded only when the selection changes.
    /// </summary>
    int oldSelected;

    public GameObject helpTextGO;
    string helpTextString = "";
    string error;
    /// <summary>
    /// Click-to-place mode: while it is on, a scene click that misses every gate moves the selected
    /// gate to the hit point.
    /// </summary>
    public bool place;
    public Button placeButton;
    /// <summary>
    /// Button colour sets: colorN is the place button's own, colorH the same with red normal and
    /// highlight colours to mark an active mode.
    /// </summary>
    ColorBlock colorN;
    ColorBlock colorH;
    /// <summary>
    /// Camera mode flag toggled by EnableInteraction; the two toggle methods never leave it and
    /// place both true.
    /// </summary>
    bool camInteract;
    public Button camInteractButton;
    public Camera sceneDesignCamera;
    /// <summary>
    /// Track name without prefix or extension; it is set from the save field as it is typed, and
    /// from the dropdown by OpenGates.
    /// </summary>
    string gateName;

    GraphicRaycaster m_Raycaster;
    PointerEventData m_PointerEventData;
    EventSystem m_EventSystem;

    /// <summary>
    /// Runs once: it resets the settings, builds the empty two-slot layout, shows the scene picked
    /// in the dropdown and wires the dropdown and input listeners. SceneChange runs before the
    /// listener is attached, so showing the first scene asks for no confirmation.
    /// </summary>
    void Start()
    {
        //Defaults on load
        scaleSpeed = 1;
        posSpeed = 2.5f;
        rotSpeed = 25;
        // Dropdown values count from 0 and scenes from 1, so value 0 selects scene 1.
        sceneSelected = sceneSelectedDropdown.value + 1;
        totalGates = 0;
        gateName = "";
        gateNamePrefix = "gates_";

        Array.Resize(ref gates, 2);    //Because this template uses 1 based indexing and list uses 0 based index, we'll allocate one extra for the "list" and start at index 1
        Array.Resize(ref gatesObj, 2); //Same as above but with our array of gameobjects that isn't used for saving/loading but for animating
        for (int g = 0; g <= 1; g++)            //make sure that nothing is set to null
        {
            if (gates[g] == null)
            {
                gates[g] = new CustomTrackEntry();
            }
        }
        // Placement starts on and camera mode off; UpdateInteractButtons colours the two buttons
        // from these flags each frame.
        place = true;
        camInteract = false;
        // Both sets start as copies of the place button's colours; only colorH is then turned red.
        colorN = placeButton.colors;
        colorH = placeButton.colors;
        colorH.highlightedColor = new Color(1, 0, 0);
        colorH.normalColor = new Color(1, 0, 0);

        SceneChange();

        openFilePopup.SetActive(false);
        saveFilePopup.SetActive(false);
        sceneSelectedDropdown.onValueChanged.AddListener(delegate { SceneSelectedDropdownValueChanged(sceneSelectedDropdown); });
        orientationDropdown.onValueChanged.AddListener(delegate { OrientationDropdownValueChanged(orientationDropdown); });
        saveFileInput.onValueChanged.AddListener(delegate { SaveFileInputValueChanged(saveFileInput); });

        // Fetch the Raycaster from the GameObject (the Canvas)
        m_Raycaster = GetComponent<GraphicRaycaster>();
        // Fetch the Event System from the Scene
        m_EventSystem = GetComponent<EventSystem>();

        // Everyone can design; the heading tells users without the Pro flag that flying custom
        // tracks needs it.
        if(PlayFabAuthenticator.EnablePro == false)
        {
            heading.text = "Track Designer"
                + "\n\nYou can design but only Pro users"
                + "\ncan fly on custom tracks";
        }
        else
        {
            heading.text = "Track Designer";
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Edits are applied before the sliders are reset, so on the frame the mouse is released
        // the sliders still add their last step. The scene click is handled after the edits.
        UpdatePosition();
        UpdateRotation();
        UpdateScale();
        UpdateColor();
        if (Input.GetMouseButtonUp(0))
        {
            ResetSilders();
        }
        SelectObject();
        UpdateInteractButtons();
    }
    /// <summary>
    /// Button handlers, one for each prefab type.
    /// </summary>
    public void SelectGateSimple()
    {
        CreateGate(TypeOfGate.simple);
    }

    public void SelectGateCloth()
    {
        CreateGate(TypeOfGate.cloth);
    }

    public void SelectGateClothSide()
    {
        CreateGate(TypeOfGate.clothSide);
    }

    /// <summary>
    /// Appends a gate after the last one and selects it. For example, with no gates, totalGates
    /// becomes 1, both arrays grow to length 3, and gate 1 is spawned at (0, 0, 2) with scale 1 and
    /// a white colour.
    /// </summary>
    public void CreateGate(TypeOfGate type)
    {
        totalGates++;
        gateSelected = totalGates;

        // Growing keeps existing entries and adds null slots at the end; the loop below fills them
        // so that neither the new gate nor the spare slot is null.
        Array.Resize(ref gates, totalGates + 2);
        Array.Resize(ref gatesObj, totalGates + 2);
        for (int g = 0; g <= totalGates + 1; g++)            //make sure that nothing is set to null
        {
            if (gates[g] == null)
            {
                gates[g] = new CustomTrackEntry();
            }
        }

        // The default covers any type the switch does not list.
        string prefabLoaded = "Gate_Simple_Variant";       //convert enum to path name
        switch (type)
        {
            case TypeOfGate.simple:
                prefabLoaded = "Gate_Simple_Variant";
                break;
            case TypeOfGate.cloth:
                prefabLoaded = "GateOther_Variant";
                break;
            case TypeOfGate.clothSide:
                prefabLoaded = "GateSide_Variant";
                break;

        }
        // The object goes in at the base orientation; its data rotation starts at zero as an
        // offset from that.
        gatesObj[gateSelected] = (GameObject)Instantiate(Resources.Load(prefabLoaded, typeof(GameObject)), newObjectPlacement, newObjectRotation);   //add gate object on screen
        Debug.Log("Gate Spawned: " + prefabLoaded);
        //set default values of new gate in the array
        gates[gateSelected].gateNumber = gateSelected;
        gates[gateSelected].typeOfGate = type;
        gates[gateSelected].scene = sceneSelected;
        gates[gateSelected].position = newObjectPlacement;
        gates[gateSelected].rotation = new Vector3(0, 0, 0);
        gates[gateSelected].scale = new Vector3(1, 1, 1);
        gates[gateSelected].color = Color.white;
        // RenameGates needs the prefab to have at least two children, the gate body first and its
        // arrow second.
        RenameGates(gateSelected);

        UpdateGateNumber();
        HighLightSelected(gateSelected);
    }

    /// <summary>
    /// Removes the selected gate and closes the gap by moving every later gate down one number. For
    /// example, with four gates and gate 2 selected, gates 3 and 4 become 2 and 3, totalGates drops
    /// to 3 and the selection moves to gate 1. Deleting gate 1 keeps gate 1 selected, which is then
    /// the former gate 2.
    /// </summary>
    public void DeleteGate()
    {
        if (gatesObj[gateSelected] != null && gateSelected > 0)
        {
            Destroy(gatesObj[gateSelected]); //This is required manually because of the nature of Destroy whereby it is only destroyed at end of frame
            // Data fields are copied into the existing entry one by one, with gateNumber not among
            // them, while object references are moved. Each moved object is renamed after its new
            // slot.
            for (int g = gateSelected; g < totalGates; g++)                      //from selected gate, update all variables
            {
                gates[g].typeOfGate = gates[g + 1].typeOfGate;
                gates[g].scene = gates[g + 1].scene;
                gates[g].position = gates[g + 1].position;
                gates[g].rotation = gates[g + 1].rotation;
                gates[g].scale = gates[g + 1].scale;
                gates[g].color = gates[g + 1].color;
                gatesObj[g] = gatesObj[g + 1];
                RenameGates(g);
            }
            totalGates--;

            // The selection steps back by one, except at gate 1, which stays selected while any
            // gate remains.
            if (gateSelected > 1)
            {
                gateSelected--;
            }
            if (totalGates == 0)
            {
                gateSelected = 0;
                gateNumberInput.text = "";
            }


            // Shrinking to totalGates + 1 drops the spare and the old last gate slot, which after
            // the shift points at the same object as the slot below it. Growing again restores the
            // totalGates + 2 layout with a null last slot.
            Array.Resize(ref gates, totalGates + 1);                  //reset gates and gatesObj sizes to 1 less than it used to be
            Array.Resize(ref gatesObj, totalGates + 1);
            Array.Resize(ref gates, totalGates + 2);
            Array.Resize(ref gatesObj, totalGates + 2);

            HighLightSelected(gateSelected);
            UpdateGateNumber();
        }
    }

    /// <summary>
    /// Walks the gates from 1 and advances gateSelected for as long as each entry's gateNumber
    /// equals it, then selects the first entry whose number differs. For example, from selection 1,
    /// entries numbered 1, 2 and 5 move it to 2, then 3, and it stops there. If every entry
    /// matches, the loop ends with the selection advanced once for each gate.
    /// </summary>
    public void CheckDuplicateGate()
    {
        for (int g = 1; g <= totalGates; g++)
        {
            if (gates[g].gateNumber == gateSelected)
            {
                gateSelected++;
            }
            else
            {
                gateSelected = g;
                return;
            }
        }
    }
    /// <summary>
    /// Moves the selected gate each frame by the slider values, then syncs the three fields. An
    /// unfocused field shows the coordinate to one decimal, while a focused field has its parsed
    /// text written back, so typing overrides the slider step. For example, slider X at 1 with
    /// posSpeed 2.5 moves 2.5 units a second, about 0.042 a frame at 60 frames per second.
    /// </summary>
    public void UpdatePosition()
    {
        if (gateSelected != 0 && gatesObj[gateSelected] != null)
        {
            gates[gateSelected].position += new Vector3(posXSlider.value * posSpeed * Time.deltaTime, posYSlider.value * posSpeed * Time.deltaTime, posZSlider.value * posSpeed * Time.deltaTime);
            if (!posXInput.isFocused)
            {
                posXInput.text = gates[gateSelected].position.x.ToString("F1");
            }
            else if (posXInput.isFocused && float.TryParse(posXInput.text, out float x))
            {
                // Text that is not a number yet, such as an empty field or a lone minus sign, keeps
                // the value as it is.
                gates[gateSelected].position.x = x;
            }
            if (!posYInput.isFocused)
            {
                posYInput.text = gates[gateSelected].position.y.ToString("F1");
            }
            else if (posYInput.isFocused && float.TryParse(posYInput.text, out float y))
            {
                gates[gateSelected].position.y = y;
            }
            if (!posZInput.isFocused)
            {
                posZInput.text = gates[gateSelected].position.z.ToString("F1");
            }
            else if (posZInput.isFocused && float.TryParse(posZInput.text, out float z))
            {
                gates[gateSelected].position.z = z;
            }
            // The data entry is the source; the object's position is copied from it.
            gatesObj[gateSelected].transform.position = gates[gateSelected].position;
        }
    }

    /// <summary>
    /// Same flow as UpdatePosition, in degrees.
    /// </summary>
    public void UpdateRotation()
    {
        if (gateSelected != 0 && gatesObj[gateSelected] != null)
        {
            gates[gateSelected].rotation += new Vector3(rotXSlider.value * rotSpeed * Time.deltaTime, rotYSlider.value * rotSpeed * Time.deltaTime, rotZSlider.value * rotSpeed * Time.deltaTime);
            // A component past 360 in either direction resets to 0 rather than wrapping, so 361
            // becomes 0, not 1.
            if (gates[gateSelected].rotation.x > 360 || gates[gateSelected].rotation.x < -360)
            {
                gates[gateSelected].rotation.x = 0;
            }
            if (gates[gateSelected].rotation.y > 360 || gates[gateSelected].rotation.y < -360)
            {
                gates[gateSelected].rotation.y = 0;
            }
            if (gates[gateSelected].rotation.z > 360 || gates[gateSelected].rotation.z < -360)
            {
                gates[gateSelected].rotation.z = 0;
            }
            if (!rotXInput.isFocused)
            {
                rotXInput.text = gates[gateSelected].rotation.x.ToString("F1");
            }
            else if (rotXInput.isFocused && float.TryParse(rotXInput.text, out float x))
            {
                gates[gateSelected].rotation.x = x;
            }
            if (!rotYInput.isFocused)
            {
                rotYInput.text = gates[gateSelected].rotation.y.ToString("F1");
            }
            else if (rotYInput.isFocused && float.TryParse(rotYInput.text, out float y))
            {
                gates[gateSelected].rotation.y = y;
            }
            if (!rotZInput.isFocused)
            {
                rotZInput.text = gates[gateSelected].rotation.z.ToString("F1");
            }
            else if (rotZInput.isFocused && float.TryParse(rotZInput.text, out float z))
            {
                gates[gateSelected].rotation.z = z;
            }
            // The stored rotation is added to the prefab's base angles before conversion, as
            // OpenGates also does, so saved values stay offsets.
            gatesObj[gateSelected].transform.rotation = Quaternion.Euler(gates[gateSelected].rotation + newObjectRotation.eulerAngles);
        }
    }

    /// <summary>
    /// Same flow as UpdatePosition, for scale.
    /// </summary>
    public void UpdateScale()
    {
        if (gateSelected != 0 && gatesObj[gateSelected] != null)
        {
            gates[gateSelected].scale += new Vector3(scaleXSlider.value * scaleSpeed * Time.deltaTime, scaleYSlider.value * scaleSpeed * Time.deltaTime, scaleZSlider.value * scaleSpeed * Time.deltaTime);
            if (!scaleXInput.isFocused)
            {
                scaleXInput.text = gates[gateSelected].scale.x.ToString("F1");
            }
            else if (scaleXInput.isFocused && float.TryParse(scaleXInput.text, out float x))
            {
                gates[gateSelected].scale.x = x;
            }
            if (!scaleYInput.isFocused)
            {
                scaleYInput.text = gates[gateSelected].scale.y.ToString("F1");
            }
            else if (scaleYInput.isFocused && float.TryParse(scaleYInput.text, out float y))
            {
                gates[gateSelected].scale.y = y;
            }
            if (!scaleZInput.isFocused)
            {
                scaleZInput.text = gates[gateSelected].scale.z.ToString("F1");
            }
            else if (scaleZInput.isFocused && float.TryParse(scaleZInput.text, out float z))
            {
                gates[gateSelected].scale.z = z;
            }
            // The stored scale is multiplied by 100 for the object, so a stored 1 is a local scale
            // of 100; OpenGates applies the same factor.
            gatesObj[gateSelected].transform.localScale = gates[gateSelected].scale * 100;
        }
    }
    /// <summary>
    /// Runs only while the colour panel is open. It restores every gate's stored colour, reloads
    /// the sliders when the selection has changed, then takes the slider colour as the selected
    /// gate's stored and shown colour. Outside the panel, the yellow highlight from
    /// HighLightSelected is left alone.
    /// </summary>
    public void UpdateColor()
    {
        if (gateSelected != 0 && gatesObj[gateSelected] != null && colorUI.activeSelf)
        {
            for (int g = 1; g <= totalGates; g++)
            {
                gatesObj[g].GetComponent<Renderer>().material.color = gates[g].color;                   //reset all gates to their # color
            }
            // Slider values are pulled from the gate only when the selection changes. Otherwise
            // the colour taken from the sliders below would read them before they are loaded.
            if (gateSelected != oldSelected)            //highlight only when gate selected changes or enter panel
            {
                HighLightSelected(gateSelected);
            }

            // Written each frame, so while the panel is open the selected gate shows the current
            // slider values.
            gates[gateSelected].color = new Color(colorRSlider.value, colorGSlider.value, colorBSlider.value);
            gatesObj[gateSelected].GetComponent<Renderer>().material.color = gates[gateSelected].color;
            oldSelected = gateSelected;
        }
    }
    /// <summary>
    /// Selects the gate typed in the number field. An out-of-range number stores a message in error
    /// and keeps the selection, but the highlight and the field are still refreshed.
    /// </summary>
    public void SelectGate()
    {
        // Text that is not a number reads as 0 and takes the out-of-range path.
        int.TryParse(gateNumberInput.text, out int number);

        if (number > totalGates || number < 1)
        {
            error = "Please select number from 1 to total number of gates in scene";
        }
        else
        {
            gateSelected = number;
        }
        HighLightSelected(gateSelected);
        UpdateGateNumber();
    }
    /// <summary>
    /// Writes the selection into the number field unless nothing is selected or the user is typing
    /// there.
    /// </summary>
    public void UpdateGateNumber()
    {
        if (gateSelected != 0 && gatesObj[gateSelected] != null && !gateNumberInput.isFocused)
        {
            gateNumberInput.text = gateSelected.ToString();
        }
    }
    /// <summary>
    /// Swaps the selected gate with the gate at the typed number, data and object together, renames
    /// both after their new slots and moves the selection with the gate. For example, with gate 2
    /// selected and 4 typed, the old gate 2 becomes gate 4, the old gate 4 becomes gate 2, and gate
    /// 4 is selected. Typing the selected number swaps a slot with itself and changes nothing.
    /// </summary>
    public void ChangeSelectedGate()
    {
        if (gatesObj[gateSelected] != null)
        {
            int.TryParse(gateNumberInput.text, out int number);

            if (number > totalGates || number < 1)
            {
                error = "Please select number from 1 to total gates in scene";
            }
            else
            {
                // Entries are swapped as references here, whereas DeleteGate copies fields.
                CustomTrackEntry gateTemp = gates[number];          //"cut" from gate # (swapping with selected gate)
                GameObject gateTempObj = gatesObj[number];

                gates[number] = gates[gateSelected];                //"paste" on gate # from selected gate
                gatesObj[number] = gatesObj[gateSelected];
                RenameGates(number);

                gates[gateSelected] = gateTemp;                     //"paste" selected gate onto # gate (completing swap)
                gatesObj[gateSelected] = gateTempObj;
                RenameGates(gateSelected);

                gateSelected = number;                              //update selected to match # (since it was selected before)
            }
            HighLightSelected(gateSelected);
            UpdateGateNumber();
        }
    }

    /// <summary>
    /// Highlights the gate in gateSelected; every call in this class passes that same value as the
    /// argument. With the colour panel closed, each gate is reset to its stored colour and the
    /// selected one is painted yellow. With the panel open, the sliders are loaded with the
    /// selected gate's colour instead and no yellow is applied.
    /// </summary>
    public void HighLightSelected(int gateNumber)
    {
        for (int g = 1; g <= totalGates; g++)
        {
            // The loop body runs only when the selected slot has an object, so with nothing
            // selected no colours are reset here.
            if (gatesObj[gateSelected] != null)                                                     //ignore if gate is empty
            {
                gatesObj[g].GetComponent<Renderer>().material.color = gates[g].color;               //apply color to all gates (i.e. resetting)

                if (colorUI.activeSelf)
                {
                    //fetch and update color sliders to new color when highlighted (since entering color panel or change selection fteches @selected's color)
                    colorRSlider.value = gates[gateSelected].color.r;
                    colorGSlider.value = gates[gateSelected].color.g;
                    colorBSlider.value = gates[gateSelected].color.b;
                }
            }
        }

        if (gatesObj[gateSelected] != null && !colorUI.activeSelf)
        {
            gatesObj[gateSelected].GetComponent<Renderer>().material.color = Color.yellow;         //apply color if not entering a progam that uses color change
        }
    }

    /// <summary>
    /// Called by the event system for clicks on this component's own object; it only logs.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log(name + " Was Clicked.");
    }

    /// <summary>
    /// Called from Update on mouse release so the sliders act as spring-back rate controls: a gate
    /// moves, turns or grows only while a slider is held. The colour sliders are left out because
    /// they hold the colour itself, not a rate.
    /// </summary>
    public void ResetSilders()
    {
        posXSlider.value = 0;       //reset sldiers to 0 on release
        posYSlider.value = 0;       //reset sldiers to 0 on release
        posZSlider.value = 0;       //reset sldiers to 0 on release
        rotXSlider.value = 0;       //reset sldiers to 0 on release
        rotYSlider.value = 0;       //reset sldiers to 0 on release
        rotZSlider.value = 0;       //reset sldiers to 0 on release
        scaleXSlider.value = 0;     //reset sldiers to 0 on release
        scaleYSlider.value = 0;     //reset sldiers to 0 on release
        scaleZSlider.value = 0;     //reset sldiers to 0 on release
    }

    /// <summary>
    /// Names the object after its slot and copies that name into the data entry, so the name is
    /// saved with the gate. Only the first child's name, Gate_n, contains "Gate_", which
    /// SelectObject uses to map a click on that child back to its parent. The parent GateP_n and
    /// the arrow GateArrow_n do not contain it.
    /// </summary>
    public void RenameGates(int number)
    {
        gatesObj[number].name = "GateP_" + number;                                  //parent named GateP_#
        gatesObj[number].transform.GetChild(0).gameObject.name = "Gate_" + number;         //adjusting there is a child gameObj included in gate
        gatesObj[number].transform.GetChild(1).gameObject.name = "GateArrow_" + number;    //adjusting there is a child gameObj included in gate
        gates[number].name = gatesObj[number].name;
    }

    /// <summary>
    /// On a left press, first checks whether the UI was hit, then raycasts into the scene. A hit on
    /// layer 11 selects the gate it belongs to, and any other hit moves the selected gate there
    /// while placement mode is on.
    /// </summary>
    public void SelectObject()
    {
        if (Input.GetMouseButtonDown(0))
        {
            bool checkHitUI = true;
            Debug.Log("Mouse is down");
            //Set up the new Pointer Event
            m_PointerEventData = new PointerEventData(m_EventSystem);
            //Set the Pointer Event Position to that of the mouse position
            m_PointerEventData.position = Input.mousePosition;
            //Create a list of Raycast Results
            List<RaycastResult> results = new List<RaycastResult>();
            //Raycast using the Graphics Raycaster and mouse click position
            trackCanvas.GetComponent<GraphicRaycaster>().Raycast(m_PointerEventData, results);
            //Check the first GameObject on the Canvas hit by the Ray

            foreach (RaycastResult r in results)
            {
                Debug.Log("Hit UI " + r.gameObject.name);
                // The break after the first result means only the topmost UI element counts;
                // unless it is named Discription or Heading, the click is taken as UI and the
                // scene ignores it.
                if (r.gameObject != null && r.gameObject.name != "Discription" && r.gameObject.name != "Heading")
                {
                    checkHitUI = false;
                }
                break;
            }

            // With no gates there is nothing to select or place, so scene clicks are ignored.
            if (checkHitUI && totalGates > 0)
            {
                if (Physics.Raycast(sceneDesignCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
                {
                    Debug.Log("Hit " + hit.transform.gameObject.name);
                    if (hit.transform.gameObject.layer == 11)       //check if its a gate thats getting clicked on!
                    {
                        Debug.Log("It's working!");
                        // Each slot is compared with the hit object, after a hit on the body child
                        // has been lifted to its parent.
                        for (int g = 1; g <= totalGates; g++)
                        {
                            GameObject goTemp = hit.transform.gameObject;
                            if (goTemp.name.Contains("Gate_"))          //if hit a child gate, fetch parent gate instead
                            {
                                goTemp = goTemp.transform.parent.gameObject;
                            }
                            if (goTemp == gatesObj[g])
                            {
                                gateSelected = g;
                                UpdateGateNumber();
                                HighLightSelected(g);
                            }
                        }
                    }
                    else                                     //else move gate to where we clicked on the ground!
                    {
                        Debug.Log("nopz");
                        if(place)
                        {
                            // The gate's pivot goes to the exact hit point; its rotation and scale
                            // stay as they were.
                            gates[gateSelected].position = hit.point;
                            gatesObj[gateSelected].transform.position = gates[gateSelected].position;
                        }                      
                    }
                }
                else
                {
                    Debug.Log("No hit");
                }
                Debug.Log("Mouse is down");
            }
        }
    }

    /// <summary>
    /// Toggles placement mode; turning it on clears only the camera flag and leaves the panels
    /// switched by EnableInteraction as they are.
    /// </summary>
    public void PlaceObject()
    {
        place = !place;
        if(place)
        {
            camInteract = false;
        }
    }

    /// <summary>
    /// Toggles camera mode. Turning it on hides the editing panels and the open and save buttons,
    /// shows the joystick canvas and the reset button, and enables the Navigate component on the
    /// design camera; turning it off reverses each of these. Placement is cleared on entry but not
    /// turned back on at exit.
    /// </summary>
    public void EnableInteraction()
    {
        camInteract = !camInteract;
        if (camInteract == true)
        {
            place = false;
            joystickCanvas.SetActive(true);
            LeftCanvas.SetActive(false);
            RightCanvas.SetActive(false);
            OpenButton.SetActive(false);
            SaveButton.SetActive(false);
            ResetButton.SetActive(true);
            sceneDesignCamera.GetComponent<Navigate>().enabled = true;
        }
        else
        {
            joystickCanvas.SetActive(false);
            LeftCanvas.SetActive(true);
            RightCanvas.SetActive(true);
            OpenButton.SetActive(true);
            SaveButton.SetActive(true);
            ResetButton.SetActive(false);
            sceneDesignCamera.GetComponent<Navigate>().enabled = false;
        }
    }
    /// <summary>
    /// Runs each frame so each of the two mode buttons shows red while its mode is on.
    /// </summary>
    void UpdateInteractButtons()
    {
        if(place)
        {
            placeButton.colors = colorH;
        }
        else
        {
            placeButton.colors = colorN;
        }
        if(camInteract)
        {
            camInteractButton.colors = colorH;
        }
        else
        {
            camInteractButton.colors = colorN;
        }
    }

    /// <summary>
    /// Shows only the scene numbered in sceneSelected, 1 to 3; any other value leaves the scenes as
    /// they are.
    /// </summary>
    void SceneChange()
    {
        switch (sceneSelected)              //switch changes scene if changed
        {
            case 1:
                parkScene.SetActive(true);
                waterparkScene.SetActive(false);
                basementScene.SetActive(false);
                break;
            case 2:
                parkScene.SetActive(false);
                waterparkScene.SetActive(true);
                basementScene.SetActive(false);
                break;
            case 3:
                parkScene.SetActive(false);
                waterparkScene.SetActive(false);
                basementScene.SetActive(true);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Asks for confirmation only when the dropdown differs from the current scene. CancelChange
    /// sets the dropdown back, which calls this again, but the values then match and no popup
    /// opens.
    /// </summary>
    private void SceneSelectedDropdownValueChanged(Dropdown change)
    {
        if (sceneSelectedDropdown.value != (sceneSelected - 1))
        {
            confirmChangePopup.SetActive(true);         //only ask when we are changing to a different mission (and if we already picked picked one before)
        }
    }

    /// <summary>
    /// Returns true only when there are no gates, and false as soon as one exists.
    /// </summary>
    public bool CheckSaveScene()
    {
        bool ableToSave = false;
        if (totalGates < 1)
        {
            ableToSave = true;
        }
        return ableToSave;
    }
    /// <summary>
    /// Clears every gate before showing the new scene; gates keep the scene number they were
    /// created with, and OpenGates restores the scene from gate 1.
    /// </summary>
    public void ConfirmChange()
    {
        sceneSelected = sceneSelectedDropdown.value + 1;
        confirmChangePopup.SetActive(false);

        DeleteAllGates();
        SceneChange();
    }

    public void CancelChange()
    {
        sceneSelectedDropdown.value = sceneSelected - 1;    //revert back to current mission
        confirmChangePopup.SetActive(false);
    }
    /// <summary>
    /// Shows one edit panel for each dropdown value, 0 to 3 for position, rotation, scale and
    /// colour. The colour panel is made active before HighLightSelected is called, so that call
    /// loads the sliders from the selected gate rather than painting it yellow.
    /// </summary>
    void OrientationDropdownValueChanged(Dropdown change)
    {
        switch (change.value)              //switch shows the selected edit panel
        {
            case 0:
                positionUI.SetActive(true);
                rotationUI.SetActive(false);
                scaleUI.SetActive(false);
                colorUI.SetActive(false);
                break;
            case 1:
                positionUI.SetActive(false);
                rotationUI.SetActive(true);
                scaleUI.SetActive(false);
                colorUI.SetActive(false);
                break;
            case 2:
                positionUI.SetActive(false);
                rotationUI.SetActive(false);
                scaleUI.SetActive(true);
                colorUI.SetActive(false);
                break;
            case 3:
                positionUI.SetActive(false);
                rotationUI.SetActive(false);
                scaleUI.SetActive(false);
                colorUI.SetActive(true);
                HighLightSelected(gateSelected);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Opens the save dialog only for two or more gates: the array holds the placeholder and the
    /// spare besides the gates, so a length above 3 means at least 2 gates. The save button stays
    /// disabled until a name is typed.
    /// </summary>
    public void SaveGatePopup()
    {
        if (gates.Length > 3)
        {
            openFilePopup.SetActive(false);
            saveFilePopup.SetActive(true);
            saveFileInput.text = "";
            savePopupButton.interactable = false;
        }
        else
        {
            error = "Please create at least 2 gates";
        }
    }
    /// <summary>
    /// Keeps gateName in step with the field; SaveGates uses it, so saving is possible only with a
    /// non-empty name.
    /// </summary>
    private void SaveFileInputValueChanged(InputField name)
    {
        gateName = name.text;
        if (gateName == "")
        {
            savePopupButton.interactable = false;
        }
        else
        {
            savePopupButton.interactable = true;
        }
    }
    /// <summary>
    /// Writes the whole gates array, placeholder and spare slot included, to persistentDataPath
    /// under the prefix plus gateName plus .xml. FileMode.Create replaces any file of the same
    /// name.
    /// </summary>
    public void SaveGates()
    {
        Debug.Log("Save Gate Executed");
        gatesList.list = new List<CustomTrackEntry>(gates);
        XmlSerializer serializer = new XmlSerializer(typeof(CustomTrackDatabase));
        FileStream stream = new FileStream(Application.persistentDataPath+ "/" + gateNamePrefix + gateName + ".xml", FileMode.Create);
        serializer.Serialize(stream, gatesList);
        stream.Close();
        saveFilePopup.SetActive(false);
    }
    /// <summary>
    /// Fills the open dropdown with the track files' names, prefix and extension stripped, and
    /// disables the open and delete buttons when there are none.
    /// </summary>
    public void OpenGatePopup()
    {
        saveFilePopup.SetActive(false);
        openFilePopup.SetActive(true);
        openFileDropdown.ClearOptions();
        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/");
        FileInfo[] info = dir.GetFiles(gateNamePrefix + "*.xml");
        List<string> gateNames = new List<string>();
        foreach (FileInfo f in info)
        {
            Debug.Log("File Names: " + f.Name);
            // The 4 is the length of ".xml". For example, "gates_loop.xml" is listed as "loop".
            string temp = f.Name.Remove(f.Name.Length - 4).Substring(gateNamePrefix.Length);    //remove file endings which are 4 characters long (".xml") and then subtract out the gate prefix
            gateNames.Add(temp);
        }
        openFileDropdown.AddOptions(gateNames);
        if (openFileDropdown.options.Count < 1)
        {
            deleteFilePopupButton.interactable = false;
            openPopupButton.interactable = false;
        }
        else
        {
            deleteFilePopupButton.interactable = true;
            openPopupButton.interactable = true;
        }
    }
    /// <summary>
    /// Asks before deleting the file picked in the open dropdown.
    /// </summary>
    public void DeleteFilePopup()
    {
        deleteFilePopup.SetActive(true);
        deleteFileName.text = "Delete: " + openFileDropdown.options[openFileDropdown.value].text + " ?";
    }
    public void CancelDeleteFilePopup()
    {
        deleteFilePopup.SetActive(false);
    }
    /// <summary>
    /// Deletes by position: the dropdown index is applied to a fresh listing, so that listing must
    /// come back in the same order as the one that filled the dropdown. The dropdown is then
    /// rebuilt.
    /// </summary>
    public void DeleteFile()
    {
        DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath + "/");
        FileInfo[] info = dir.GetFiles(gateNamePrefix + "*.xml");
        info[openFileDropdown.value].Delete();
        OpenGatePopup();
        deleteFilePopup.SetActive(false);
    }
    /// <summary>
    /// Closes the save, open, change and exit dialogs; the delete dialog has its own cancel.
    /// </summary>
    public void CancelPopups()
    {
        saveFilePopup.SetActive(false);
        openFilePopup.SetActive(false);
        confirmChangePopup.SetActive(false);
        confirmExitPopup.SetActive(false);
    }
    public void ConfrimExitPopup()
    {
        confirmExitPopup.SetActive(true);
    }

    /// <summary>
    /// Loads the track picked in the open dropdown and replaces the current one. The file is read
    /// with DTDs refused and no resolver, the old gates are destroyed, and each saved gate is
    /// respawned from its type and given its stored transform and colour.
    /// </summary>
    public void OpenGates()
    {
        Debug.Log("Open Gate Executed");
        gateName = openFileDropdown.options[openFileDropdown.value].text;
        XmlSerializer serializer = new XmlSerializer(typeof(CustomTrackDatabase));
        FileStream stream = new FileStream(Application.persistentDataPath + "/" + gateNamePrefix + gateName + ".xml", FileMode.Open);
        XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
        gatesList = serializer.Deserialize(reader) as CustomTrackDatabase;
        stream.Close();

        // DeleteAllGates must run while gatesObj still holds the old objects and totalGates their
        // count; gates is replaced only afterwards.
        DeleteAllGates();
        gates = gatesList.list.ToArray();

        // A file with fewer than two entries is not rebuilt, so the dialog stays open after the
        // current track has been cleared.
        if (gates.Length > 1)
        {
            // Slot 1 is the first gate, or the spare when the file holds no gates. Its scene
            // becomes the current scene, and the dropdown is then moved to match sceneSelected, so
            // its listener asks for no confirmation.
            sceneSelected = gates[1].scene;
            SceneChange();
            sceneSelectedDropdown.value = sceneSelected - 1;
            Array.Resize(ref gatesObj, gates.Length);
            // Two slots are not gates, so a file of five entries gives three gates.
            totalGates = gates.Length - 2;

            for (int g = 1; g <= totalGates; g++)
            {
                switch (gates[g].typeOfGate)        //determine if we create simple, standard clothed, or side-clothed gate
                {
                    case TypeOfGate.simple:
                        gatesObj[g] = (GameObject)Instantiate(Resources.Load("Gate_Simple_Variant", typeof(GameObject)), newObjectPlacement, newObjectRotation);
                        break;
                    case TypeOfGate.cloth:
                        gatesObj[g] = (GameObject)Instantiate(Resources.Load("GateOther_Variant", typeof(GameObject)), newObjectPlacement, newObjectRotation);
                        break;
                    case TypeOfGate.clothSide:
                        gatesObj[g] = (GameObject)Instantiate(Resources.Load("GateSide_Variant", typeof(GameObject)), newObjectPlacement, newObjectRotation);
                        break;
                }
                // Same transform rules as the Update methods: rotation as an offset from the base
                // angles, scale times 100.
                gatesObj[g].transform.position = gates[g].position;
                gatesObj[g].transform.rotation = Quaternion.Euler(gates[g].rotation + newObjectRotation.eulerAngles);
                gatesObj[g].transform.localScale = gates[g].scale * 100;
                gatesObj[g].GetComponent<Renderer>().material.color = gates[g].color;
                RenameGates(g);
            }
            // Selects gate 1 when the file has gates; otherwise nothing is selected.
            if (totalGates > 0)
            {
                gateSelected = 1;
            }
            else
            {
                gateSelected = 0;
            }
            HighLightSelected(gateSelected);
            UpdateGateNumber();
            openFilePopup.SetActive(false);
        }
    }

    /// <summary>
    /// Destroys every spawned gate and returns to the empty layout that Start builds: two slots,
    /// nothing selected and an empty number field.
    /// </summary>
    public void DeleteAllGates()
    {
        for (int g = 1; g <= totalGates; g++)
        {
            if (gatesObj[g] != null)                     //if gate exists
            {
                Destroy(gatesObj[g]);                       //physically destroy the gameobject
            }
        }
        totalGates = 0;
        gateSelected = 0;
        gateNumberInput.text = "";

        // The shrink to one slot drops every entry except slot 0, and the regrow adds a null slot
        // 1 that the loop then fills.
        Array.Resize(ref gates, totalGates + 1);                  //reset gates and gatesObj sizes to 0
        Array.Resize(ref gatesObj, totalGates + 1);
        Array.Resize(ref gates, totalGates + 2);                  //reset gates and gatesObj sizes to 1
        Array.Resize(ref gatesObj, totalGates + 2);
        for (int g = 0; g <= 1; g++)            //make sure that nothing is set to null
        {
            if (gates[g] == null)
            {
                gates[g] = new CustomTrackEntry();
            }
        }
    }
}
