/*
 * Loads numbered PNG images from a folder beside the data folder, optionally runs each through an
 * OpenCV Gabor filter and grayscale conversion, and adds the results as sprites to the GameType on
 * the same object. Start registers the helper with PuzzleGameTypeManager under the GameType ID,
 * and the manager polls LoadComplete to know when the images are ready. The file URLs are kept in
 * load order, so they line up with the sprites in gameType.images.
 */
using OpenCVForUnity;

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

[RequireComponent(typeof(GameType))]
public class PuzzleGameTypeHelper : MonoBehaviour
{
    private GameType gameType;

    /// <summary>
    /// Resolved against Application.dataPath, so the default points one level above the data
    /// folder.
    /// </summary>
    public string fileRelativePath = "../Config/ChaoShiLi2d/";
    public int MaxFileCount = 50;

    public bool LoadComplete { get; private set; }

    public bool DoGabor = true;
    public bool DoToGRAY = true;
    public double sigma = 40.0;
    public double theta = 0.5;
    public double lambda = 11;
    public double gamma = 100;
    public double psi = 90;

    public List<string> SrcImageUrls = new List<string>();

    // Use this for initialization
    void Start()
    {
        gameType = GetComponent<GameType>();
        LoadComplete = false;
        // The coroutine runs until its first yield before Register; if no file exists it finishes
        // at once and LoadComplete is already true when registered.
        StartCoroutine("LoadImage");

        PuzzleGameTypeManager.Instance.Register(gameType.ID, this);
    }

    private IEnumerator LoadImage()
    {
        string path = Application.dataPath + "/" + fileRelativePath;
        for (int n = 1; n <= MaxFileCount; n++)
        { //考虑效率问题，采用WWW方式读取
            // Numbers are zero-padded to three digits, so n = 7 reads 007.png and n = 50 reads
            // 050.png.
            string filePath = string.Format("{0}/{1:D3}.png", path, n);
            if (!File.Exists(filePath))
            {
                // Missing numbers are skipped, so the folder may have gaps; only files that load
                // are counted.
                continue;
            }
            string fileUrl = "file://" + filePath;
            using (WWW www = new WWW(fileUrl))
            {
                yield return www;
                if (www.error == null)
                {
                    Texture2D src = TextureDealWithOpenCV(www.texture);
                    Sprite sprite = Sprite.Create(src, new Rect(0, 0, src.width, src.height), new Vector2(0.5f, 0.5f));
                    gameType.images.Add(sprite);
                    SrcImageUrls.Add(fileUrl);
                    // Finishes early only when MaxFileCount files have loaded, which needs every
                    // number from 1 to MaxFileCount present; otherwise completion waits for the
                    // loop to end.
                    if (SrcImageUrls.Count == MaxFileCount)
                    {
                        LoadComplete = true;
                    }
                }
                else
                {
                    Debug.LogWarning(string.Format("PuzzleGameTypeHelper LoadImage: {0} Error:{1}", fileUrl, www.error));
                }
            }
        }
        LoadComplete = true;
    }

    Texture2D TextureDealWithOpenCV(Texture2D src)
    {
        // The filter result is written back into the same texture that was loaded, not into a new
        // one.
        Texture2D dst = src;
        if (DoGabor)
        {
            Mat imageMat = new Mat(dst.height, dst.width, CvType.CV_8UC3);
            Utils.texture2DToMat(dst, imageMat);

            Mat filteredMat = Mat.zeros(imageMat.rows(), imageMat.cols(), CvType.CV_32F);

            // Inspector values are rescaled: with the defaults sigma 40 becomes 4, theta 0.5 and
            // psi 90 are turned from degrees into radians (psi gives half pi), and gamma 100
            // becomes 1. The kernel is built from the image's row and column counts.
            Mat gaborKernel = Imgproc.getGaborKernel(new Size(imageMat.rows(), imageMat.cols()), sigma / 10.0, theta / 180.0 * System.Math.PI, lambda, gamma / 100.0, psi / 180.0 * System.Math.PI, CvType.CV_32F);

            Imgproc.filter2D(imageMat, filteredMat, -1, gaborKernel);// Gabor 变换,-1表示dst使用与src同样的图像颜色深度

            if (DoToGRAY)
            {
                Mat gray = new Mat(filteredMat.rows(), filteredMat.cols(), CvType.CV_8UC3);
                // Converts the filtered image to one gray channel before it is copied back into
                // the texture.
                Imgproc.cvtColor(filteredMat, gray, Imgproc.COLOR_RGBA2GRAY);
                Utils.matToTexture2D(gray, dst);
                gray.Dispose();
            }
            else
            {
                Utils.matToTexture2D(filteredMat, dst);
            }
            // Mats hold native OpenCV memory, so each one is disposed by hand once its data has
            // been copied back.
            imageMat.Dispose();
            filteredMat.Dispose();
            gaborKernel.Dispose();

        }
        return dst;
    }


}
