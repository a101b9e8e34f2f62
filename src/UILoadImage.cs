/*
 * At start, loads an image from a local path or a URL into a RawImage and logs a warning if the
 * request fails. Nothing is loaded if the RawImage or the path is missing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UILoadImage : MonoBehaviour
{
    public RawImage targetRawImage;
    public string filePath;
    // Use this for initialization
    void Start()
    {
        if (targetRawImage != null && !string.IsNullOrEmpty(filePath))
        {
            StartCoroutine("LoadImage");
        }
    }

    IEnumerator LoadImage()
    {
        // Contains rather than a prefix check is used, so a scheme anywhere in the string counts
        // as a full path.
        bool isFullPath = filePath.Contains("file://") || filePath.Contains("http://") || filePath.Contains("https://");
        if (!isFullPath)
        {
            filePath = string.Format("file://{0}/../{1}", Application.dataPath, filePath);
        }

        Debug.Log(string.Format("UILoadImage LoadImage:{0}", filePath));
        using (WWW www = new WWW(filePath))
        {
            yield return www;
            if (www.error == null)
            {
                targetRawImage.texture = www.texture;
            }
            else
            {
                Debug.LogWarning(string.Format("UILoadImage LoadImage error:{0}", www.error));
            }
        }
    }
}
