using UnityEngine;

public class Prop_Vfx : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<AudioSource>().enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        // A fixed spin of 5000 degrees each frame, for a display prop that is not flying.
        VFX(new Vector3(0, 0, 5000), 0.5f, 1f, 0.025f);
    }

    public void VFX(Vector3 rotate, float alphaTransparent, float pitch, float volume)
    {
        transform.Rotate(rotate);
        GetComponent<Renderer>().materials[0].color = new Color(0f, 0f, 0f, alphaTransparent);
        GetComponent<Renderer>().materials[1].color = new Color(0f, 0f, 0f, 1f - alphaTransparent);
        GetComponent<AudioSource>().pitch = pitch;
        GetComponent<AudioSource>().volume = volume;
    }
}
