using UnityEngine;

public class TVOffset : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Relies on TVManager having read its config in Awake, before any Start.
        transform.localPosition = UnitySingleton<TVManager>.Instance.Offset;
	}
}
