/*
 * Sends a pointer click on this object to the AnswerController that RequireComponent keeps beside
 * it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(AnswerController))]
public class AnswerOnMouse : MonoBehaviour, IPointerClickHandler
{
    AnswerController Controller;

    void Start()
    {
        Controller = GetComponent<AnswerController>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Controller.CheckRight();
    }
}
