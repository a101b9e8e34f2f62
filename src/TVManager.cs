/*
 * Loads a JSON config file from next to the data folder and turns its comma-separated "Offset"
 * string into a Vector3 that TVOffset copies into its local position at Start. If the file is
 * missing, Offset stays at zero.
 */
using LitJson;
using System;
using System.IO;
using UnityEngine;

public class TVManager : UnitySingleton<TVManager>
{
    public string filePath = "../Config/TV.txt";

    public Vector3 Offset { get; private set; }

    // Read on Awake, so a TVOffset's Start finds the offset whatever the order of Starts.
    protected override void Awake()
    {
        base.Awake();
        ReadConfig();
    }

    public void ReadConfig()
    {
        string path = Application.dataPath + "/" + filePath;
        if (!File.Exists(path))
        {
            return;
        }

        StreamReader sr = new StreamReader(path);
        var text = sr.ReadToEnd();
        sr.Close();
		
        JsonData jsonTV = JsonMapper.ToObject<JsonData>(text);
        // A part that fails to parse becomes 0, so "1.5,abc,2" gives (1.5, 0, 2).
        var offsetText = (string)jsonTV["Offset"];
        var offsetTexts = offsetText.Split(',');
        float[] offsets = new float[3];
        for (int i = 0; i < 3; i++)
        {
            float position;
            offsets[i] = float.TryParse(offsetTexts[i], out position) ? position : 0;
        }

        Offset = new Vector3(offsets[0], offsets[1], offsets[2]);
    }
}
