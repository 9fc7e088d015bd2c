/*
 * Spins its object each frame about one local axis chosen by direction ("x", "y" or "z"), at
 * rotate_Speed degrees per second via Time.deltaTime; any other string leaves it still.
 */
using UnityEngine;

public class rotate : MonoBehaviour
{
    [SerializeField]
    private float rotate_Speed = 0.5f;
    [SerializeField]
    private string direction = "y";

    void Start() {
        
    }

    void Update() {
        switch (direction) {
            case "x":
                transform.Rotate(rotate_Speed * Time.deltaTime, 0, 0);
                break;
            case "y":
                transform.Rotate(0,  rotate_Speed * Time.deltaTime, 0);
                break;
            case "z":
                transform.Rotate(0, 0, rotate_Speed * Time.deltaTime);
                break;
            default:
                break;
        }

    }
}
