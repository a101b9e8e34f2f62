// Stand-in for the Capture And Save asset's CaptureAndSave component (global namespace), which
// grabs part of the screen and saves it as a picture. Nothing is drawn in this engine, so the
// screen is blank: at the end of the frame the requested area is read with Texture2D.ReadPixels
// (the engine's blank Screen.width x Screen.height screen), saved as a PNG file under
// Application.persistentDataPath + "/Screenshots", and the CaptureAndSaveEventListener events
// are raised (onScreenShotInvoker with the texture, then onSuccess with the file path; onError
// instead when the area lies outside the screen or the file cannot be written).
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class CaptureAndSave : MonoBehaviour
{
    /// <summary>Captures the area whose lower-left corner is (x, y), in screen pixels.</summary>
    public void GetScreenShot(int x, int y, int width, int height)
    {
        StartCoroutine(Capture(x, y, width, height));
    }

    private IEnumerator Capture(int x, int y, int width, int height)
    {
        yield return new WaitForEndOfFrame();

        int screenWidth = Screen.width, screenHeight = Screen.height;
        if (width <= 0 || height <= 0 || x < 0 || y < 0 || x + width > screenWidth || y + height > screenHeight)
        {
            CaptureAndSaveEventListener.RaiseError(string.Format(
                "Capture area {0},{1} {2}x{3} is not inside the screen {4}x{5}", x, y, width, height, screenWidth, screenHeight));
            yield break;
        }

        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(x, y, width, height), 0, 0);
        texture.Apply();

        string path;
        try
        {
            string folder = Path.Combine(Application.persistentDataPath, "Screenshots");
            Directory.CreateDirectory(folder);
            path = Path.Combine(folder, "Screenshot_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
            File.WriteAllBytes(path, texture.EncodeToPNG());
        }
        catch (Exception e)
        {
            CaptureAndSaveEventListener.RaiseError("Saving the screenshot failed: " + e.Message);
            yield break;
        }

        CaptureAndSaveEventListener.RaiseScreenShot(texture);
        CaptureAndSaveEventListener.RaiseSuccess(path);
    }
}
