/*
 * Reads a whole file into a byte array, then turns the bytes either into an asynchronous asset
 * bundle load request or into a texture. Both methods are static and need no instance.
 */
using UnityEngine;
using System.IO;

public class AssetHelper : UnitySingleton<AssetHelper>
{
    public static AssetBundleCreateRequest CreateAssetFromMemory(string filePath)
    {
        FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        byte[] assetDataBytes = new byte[fileStream.Length];
        fileStream.Read(assetDataBytes, 0, assetDataBytes.Length);
        fileStream.Close();
        // The request is returned before loading has finished, so callers wait on it or check
        // isDone before reading assetBundle.
        return AssetBundle.LoadFromMemoryAsync(assetDataBytes);
    }
    public static Texture2D LoadTextureFromFile(string filePath)
    {
        FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
        fileStream.Seek(0, SeekOrigin.Begin);
        byte[] bytes = new byte[fileStream.Length];
        fileStream.Read(bytes, 0, (int)fileStream.Length);
        fileStream.Close();
        fileStream.Dispose();
        fileStream = null;
        // The 1x1 size is only a placeholder, since LoadImage resizes the texture to the size of
        // the decoded image.
        Texture2D tex = new Texture2D(1, 1);
        tex.LoadImage(bytes);
        return tex;
    }
}
