/*
 * Prepares and prints a report image. ScreenshotPreview stamps DateText with a date and renders
 * CameraPrint. ReportPrint then copies the preview's RenderTexture into a Texture2D, encodes it as
 * PNG and sends it to LCPrinter with Copies and PrinterName.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0618

// 报告打印
public class ReportPrintManager : UnitySingleton<ReportPrintManager>
{
    public Camera CameraPrint;
    public RawImage ScreenshotPreviewRawImage;
    public Text DateText;

    public int Copies = 1;
    public string PrinterName = string.Empty;

    void Start()
    {
    }

    void OnDestroy()
    {
    }

    // 截图预览
    public void ScreenshotPreview(DateTime? dateTime = null)
    {
        // 设置打印的日期
        if (dateTime.HasValue)
        {
            // The date is set even when the render below is skipped.
            SetReportPrintDateTime(dateTime.Value);
        }

        // Rendering is skipped unless the preview image already has a texture.
        if (CameraPrint == null || ScreenshotPreviewRawImage == null || ScreenshotPreviewRawImage.texture == null)
        {
            return;
        }

        CameraPrint.Render();
    }

    // 报告打印
    public void ReportPrint()
    {
        // Only a RenderTexture preview can be printed; any other texture type ends the call here.
        RenderTexture renderTexture = ScreenshotPreviewRawImage.texture as RenderTexture;
        if (renderTexture == null)
        {
            return;
        }

        int width = renderTexture.width;
        int height = renderTexture.height;
        Texture2D texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
        // ReadPixels reads from the active RenderTexture, so it is set first and reset after
        // printing.
        RenderTexture.active = renderTexture;
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();
        if (texture == null)
        {
            return;
        }

        LCPrinter.Print.PrintTexture(texture.EncodeToPNG(), Copies, PrinterName);
        RenderTexture.active = null;
        // The temporary texture is destroyed after each print.
        Destroy(texture);
    } 

    public void Render()
    {
        if (CameraPrint == null)
        {
            return;
        }

        CameraPrint.Render();
    }

    public void SetReportPrintDateTime(DateTime dateTime)
    {
        if (DateText == null)
        {
            return;
        }

        // The date format comes from DateTimeHelper.
        DateText.text = DateTimeHelper.ToShortDateString(dateTime);
    }
}
