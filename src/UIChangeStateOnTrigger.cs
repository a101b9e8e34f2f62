/*
 * Enters its game state when the target object is clicked or, if Key is set, when Key is released.
 * Awake builds a single PointerClick entry for the target's EventTrigger and clears any entries
 * that trigger already had. OnEnter adds the entry and starts key polling, and OnLeave removes the
 * entry and stops polling, so both inputs work only between those two calls.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

public class UIChangeStateOnTrigger : EnterGameStateAction
{
    public GameObject targetEventTriggerGO;
    public KeyCode Key;
    private EventTrigger trigger;
    private EventTrigger.Entry entry = null;
    void Awake()
    {
        trigger = targetEventTriggerGO.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = targetEventTriggerGO.AddComponent<EventTrigger>();
        }
        // Replacing the list throws away any entries that were already set on that trigger.
        trigger.triggers = new System.Collections.Generic.List<EventTrigger.Entry>();
        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerClick;
        entry.callback = new EventTrigger.TriggerEvent();
        UnityEngine.Events.UnityAction<BaseEventData> callback = delegate (BaseEventData eventData)
        {
            OnClick(eventData);
        };
        entry.callback.AddListener(callback);
    }

    public virtual void OnClick(BaseEventData eventData)
    {
        Debug.Log(string.Format("UIChangeStateOnTrigger: {0}", name));
        EnterGameState();
    }

    protected override void OnEnter()
    {
        if (entry != null)
        {
            trigger.triggers.Add(entry);
        }

        if (Key != KeyCode.None)
        {
            // Key polling starts only if the target object itself is active when the state is
            // entered.
            if (targetEventTriggerGO.activeSelf)
            {
                StartCoroutine("CheckKey");
            }
        }
    }
    protected override void OnLeave()
    {
        if (trigger != null)
        {
            trigger.triggers.Remove(entry);

        }
        StopCoroutine("CheckKey");
    }

    IEnumerator CheckKey()
    {
        // Key releases in the first second after entering are ignored.
        yield return new WaitForSeconds(1);
        while (true)
        {
            if (Input.GetKeyUp(Key))
            {
                Debug.Log("UIChangeStateOnTrigger  CheckKey:" + name);
                EnterGameState();
                yield break;
            }
            // Checked every frame, since a key release shows for one frame only.
            yield return null;
        }
    }
}
