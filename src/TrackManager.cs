/*
 * Scrolls child track segments along local z while the game is playing. Each segment that passes
 * MaxZ is recycled to sit behind the most recently recycled one, so the track loops without end.
 * OnGamePlay returns every segment to its start and makes the last-named one the rearmost again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TrackManager : UnitySingleton<TrackManager>, IGameCallback
{
    public float MoveSpeed = 10.0f;
    public float MaxZ = 50.0f;

    SortedDictionary<string, TrackItem> trackItems = new SortedDictionary<string, TrackItem>();
    TrackItem lastTrackItem;

    void Start()
    {
        TrackItem[] items = GetComponentsInChildren<TrackItem>();

        for (int i = 0; i < items.Length; i++)
        {
            trackItems.Add(items[i].name, items[i]);
        }

        if (trackItems.Count() > 0)
        {
            // Children are keyed by name in a sorted dictionary, so the last name starts as the
            // rearmost segment. Names must be unique or Add throws.
            lastTrackItem = trackItems.Last().Value;
        }
    }

    void FixedUpdate()
    {

    }

    public void MoveTrack(TrackItem trackItem)
    {
        if (!GameManager.IsPlaying)
        {
            return;
        }

        Transform t = trackItem.transform;
        if ((MaxZ > 0 && t.localPosition.z > MaxZ)
         || (MaxZ < 0 && t.localPosition.z < MaxZ))
        {
            // With lastTrackItem at z -30 and ItemHalfLength 100, the recycled segment jumps to z
            // -130 and becomes the new rearmost.
            t.localPosition = new Vector3(
                t.localPosition.x,
                t.localPosition.y,
                lastTrackItem.transform.localPosition.z - lastTrackItem.ItemHalfLength
                 );

            lastTrackItem = trackItem;
        }

        // This runs from each segment's FixedUpdate, where Time.deltaTime is the fixed step, so at
        // speed 10 with a 0.02 s step a segment moves 0.2 units.
        var distance = Time.deltaTime * MoveSpeed;
        t.Translate(0, 0, distance);
    }

    public MonoBehaviour GetBehaviour()
    {
        return this;
    }

    public void OnGamePlay()
    {
        foreach (var item in trackItems.Values)
        {
            item.Reset();
        }
        lastTrackItem = trackItems.Count > 0 ? trackItems.Last().Value : null;
    }
    public void OnGameStop() { }
}
