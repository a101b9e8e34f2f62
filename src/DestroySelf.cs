using UnityEngine;

public class DestroySelf : MonoBehaviour
{
    public float DelayTime = 5f;

	// Use this for initialization
	void Start () {
        // The object lives DelayTime seconds, counted from its Start.
        Destroy(gameObject, DelayTime);
	}
}
