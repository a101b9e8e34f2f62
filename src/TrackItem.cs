/*
 * A track segment that remembers its starting position and asks TrackManager to move it every
 * physics step. Reset puts it back at that position.
 */
using UnityEngine;

public class TrackItem : MonoBehaviour
{
    public float ItemHalfLength = 100;

    Vector3 initPosition;

    void Start()
    {
        initPosition = transform.position;
    }

    void FixedUpdate()
    {
        UnitySingleton<TrackManager>.Instance.MoveTrack(this);
    }

    public void Reset()
    {
        transform.position = initPosition;
    }
}
