using UnityEngine;

public class OpenFileController : MonoBehaviour
{
    private string path;

    void Awake()
    {
        path = Application.dataPath;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            path = Application.dataPath;
            Application.OpenURL("file:///" + path + "/Resources/a.mp4");
        }

        if (Input.GetKeyDown(KeyCode.B))
        {
            path = Application.dataPath;
            Application.OpenURL("file:///" + path + "/Resources/b.pdf");
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            path = Application.dataPath;
            Application.OpenURL("file:///" + path + "/Resources/c.png");
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            path = Application.dataPath;
            Application.OpenURL("file:///" + path + "/Resources/d.jpg");
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            path = Application.dataPath;
            Application.OpenURL("file:///" + path + "/Resources/e.xlsx");
        }
        if (Input.GetKeyDown(KeyCode.F))
        {
            path = Application.dataPath;
            Application.OpenURL("file:///" + path + "/Resources/f.doc");
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            path = Application.dataPath;
            Application.OpenURL("file:///" + path + "/Resources/g.pptx");
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            path = Application.dataPath;
            // Unlike the other keys, H ignores path and opens a fixed absolute file location.
            Application.OpenURL("file:///C:/Users/a/Desktop/a.png");
        }
    }
}
