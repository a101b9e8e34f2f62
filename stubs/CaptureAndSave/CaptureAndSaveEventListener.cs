// Stand-in for the Capture And Save asset's CaptureAndSaveEventListener (global namespace): the
// static events a capture raises: onScreenShotInvoker with the captured texture, onSuccess with the
// saved file's path, onError with a message.
using System;
using UnityEngine;

public class CaptureAndSaveEventListener
{
    public static event Action<string> onError;
    public static event Action<string> onSuccess;
    public static event Action<Texture2D> onScreenShotInvoker;

    internal static void RaiseError(string message)
    {
        onError?.Invoke(message);
    }

    internal static void RaiseSuccess(string message)
    {
        onSuccess?.Invoke(message);
    }

    internal static void RaiseScreenShot(Texture2D texture)
    {
        onScreenShotInvoker?.Invoke(texture);
    }
}
