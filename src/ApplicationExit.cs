/*
 * Quits the application when the configured key is held while IsInputExit is on, or when this
 * object is clicked; ApplicationLimit also calls the static Quit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ApplicationExit : MonoBehaviour,IPointerClickHandler {

    public KeyCode ExitKeyCode = KeyCode.Escape;
    public bool IsInputExit = true;

	void Start () {
		
	}

    // Update is called once per frame
    void Update () {
	    // GetKey stays true while the key is held, so this check fires on every frame until the
	    // application closes.
	    if(IsInputExit && Input.GetKey(ExitKeyCode))
        {
            Quit();
        }
	}

    /// <summary>
    /// 退出程序
    /// </summary>
    public static void Quit()
    {
        Application.Quit();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Quit();
    }
}
