// Stand-in for LCPrinter (namespace LCPrinter, class Print), the plug-in that sends a picture to a
// Windows printer. The printer is a device this machine does not have, so each printed copy is
// written as a PNG file into Application.persistentDataPath + "/Printed", and the log says where.
using System;
using System.IO;
using UnityEngine;

namespace LCPrinter
{
    public class Print
    {
        /// <summary>Prints the PNG bytes numCopies times on the named printer (empty = default printer).</summary>
        public static void PrintTexture(byte[] texture2DBytes, int numCopies, string printerName)
        {
            if (texture2DBytes == null || texture2DBytes.Length == 0)
            {
                Debug.LogError("LCPrinter: nothing to print");
                return;
            }
            string printer = string.IsNullOrEmpty(printerName) ? "DefaultPrinter" : printerName;
            string folder = Path.Combine(Application.persistentDataPath, "Printed");
            Directory.CreateDirectory(folder);
            string safeName = printer;
            foreach (char bad in Path.GetInvalidFileNameChars())
                safeName = safeName.Replace(bad, '_');
            string stamp = DateTime.Now.ToString("yyyyMMdd_HHmmss_fff");
            for (int copy = 1; copy <= numCopies; copy++)
            {
                string file = Path.Combine(folder, string.Format("{0}_{1}_copy{2}.png", safeName, stamp, copy));
                File.WriteAllBytes(file, texture2DBytes);
                Debug.Log(string.Format("LCPrinter: printed copy {0} of {1} on \"{2}\" to {3}", copy, numCopies, printer, file));
            }
        }
    }
}
