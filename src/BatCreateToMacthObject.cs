using UnityEngine;
using System.Collections;

public class BatCreateToMacthObject : MonoBehaviour
{

    public string PrefabPath;
    public string MacthObjectSubstring = "XXXXXX";
    public bool HideCurrentMeshRenderer = true;
    public Vector3 CreateLocalPosition = Vector3.zero;
    public Vector3 CreateLocalRotation = Vector3.zero;

    void Start()
    {
        StartCoroutine(BatCreate(this.transform));
    }

    IEnumerator BatCreate(Transform currentTransform)
    {
        Debug.Log("BatCreate:"+ currentTransform.name);
        // Each child starts its own coroutine, which covers the whole hierarchy under this object.
        foreach (var item in currentTransform)
        {
            Transform child = item as Transform;
            StartCoroutine(BatCreate(child));
        }

        // A name containing the substring gets a prefab instance as its child. Create runs up to its
        // first yield at once, so the children are walked first and the new child is not walked.
        if (currentTransform.name.IndexOf(MacthObjectSubstring) != -1)
        {
            StartCoroutine(Create(currentTransform));
        }

        yield return null;
    }

    IEnumerator Create(Transform currentTransform)
    {
        // A resource that is not a GameObject gives null here and nothing is created.
        GameObject obj = (Instantiate(Resources.Load(PrefabPath)) as GameObject);
        if (obj == null)
        {
            yield break;
        }
        obj.transform.parent = currentTransform;
        obj.transform.localPosition = CreateLocalPosition;
        obj.transform.localRotation = Quaternion.Euler(CreateLocalRotation);

        if (HideCurrentMeshRenderer)
        {
            var meshRender = currentTransform.GetComponent<MeshRenderer>();
            if (meshRender != null)
            {
                meshRender.enabled = false;
            }
        }
        yield return null;
    }
}
