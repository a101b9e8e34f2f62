using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 打乱子物体的位置：记下各子物体的初始位置，每次显示（或调用 RandomPosition）时随机互换。
/// </summary>
public class RandomChildPosition : MonoBehaviour
{
    List<Transform> children;
    List<Vector3> childPositions;

    void Awake()
    {
        children = new List<Transform>();
        childPositions = new List<Vector3>();
        foreach (Transform child in transform)
        {
            children.Add(child);
            childPositions.Add(child.localPosition);
        }
    }

    void OnEnable()
    {
        RandomPosition();
    }

    public void RandomPosition()
    {
        if (children == null)
        {
            return;
        }

        var positions = new List<Vector3>(childPositions);
        for (int i = positions.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            var temp = positions[i];
            positions[i] = positions[j];
            positions[j] = temp;
        }

        for (int i = 0; i < children.Count; i++)
        {
            if (children[i] != null)
            {
                children[i].localPosition = positions[i];
            }
        }
    }
}
