/*
 * Makes Key a keyboard shortcut for the Button on the same object: releasing the key invokes the
 * button's click listeners. Setting KeyCode.None turns the shortcut off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
[RequireComponent(typeof(Button))]
public class UIButtonHelper : MonoBehaviour
{
    public KeyCode Key;
    Button button;

    void Start()
    {
        button = GetComponent<Button>();
    }

    void Update()
    {
        if (Key == KeyCode.None)
        {
            return;
        }

        if (Input.GetKeyUp(Key))
        {
            button.onClick.Invoke();
        }
    }
}
