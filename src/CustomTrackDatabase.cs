using System.Collections.Generic;

/// <summary>
/// A custom track as TrackDesignerProcessing saves it to gates_&lt;name&gt;.xml: the whole gates
/// array, slot 0 and the spare last slot included.
/// </summary>
[System.Serializable]
public class CustomTrackDatabase
{
    public List<CustomTrackEntry> list = new List<CustomTrackEntry>();
}
