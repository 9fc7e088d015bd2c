/// <summary>
/// Spins the object about its local x axis at speed degrees per second, independent of frame rate.
/// </summary>
public class Swing_Rotate : UnityEngine.MonoBehaviour {
	public float speed;

	private void Start() {
	}

	private void Update() {
		this.transform.Rotate(speed * UnityEngine.Time.deltaTime, 0f, 0f);
	}
}
