/*
 * Spawns a random item under this object while it is on screen and returns the item to its pool
 * after it leaves. Becoming visible waits until the game is playing, then asks the ItemSpawner
 * named SpwanerName for an item. Becoming invisible removes the item at once or after DelayDespawe
 * seconds. An effect can be spawned on the item and is removed with it.
 */
using UnityEngine;
using System.Collections;

public class ItemCreateor : MonoBehaviour
{
    public string SpwanerName;
    public float DelayDespawe = 3;

    public Transform CreateItem { get; private set; }
    public bool IsCollider { get; set; }
    public bool IsVisible { get; set; }
    public Transform EffectItem { get; private set; }

    void Start()
    {
        // An empty name falls back to the parent's name, and a spawner must be registered under
        // that name for items to appear.
        if (SpwanerName == string.Empty)
        {
            SpwanerName = transform.parent.name;
        }
    }

    void OnDestroy()
    {
        DespaweItem();
    }

    void FixedUpdate()
    {
    }

    protected virtual void OnBecameVisible()
    {
        // A delayed despawn still pending is cancelled, so it cannot remove the item spawned now.
        CancelInvoke("DespaweItem");
        StartCoroutine("WaitSpaweItem");
    }

    protected virtual void OnBecameInvisible()
    {
        StopCoroutine("WaitSpaweItem");
        // With the default 3, the item stays for three seconds after leaving the screen unless the
        // object becomes visible again first.
        if (DelayDespawe > 0)
        {
            DelayDespaweItem(DelayDespawe);
        }
        else
        {
            DespaweItem();
        }
    }

    public void SpaweItem()
    {
        // Any earlier item is returned first, so at most one item lives under this object.
        DespaweItem();
        CreateItem = ItemSpawner.RandomCreate(SpwanerName, transform);
        IsCollider = false;
        OnSpweItemAfter();
    }

    protected virtual void OnSpweItemAfter()
    {

    }

    public void DespaweItem()
    {
        IsVisible = true;
         
        if (CreateItem == null)
        {
            return;
        }

        DespaweEffectItem();
        ItemSpawner.SelfDespawe(SpwanerName, CreateItem);
        CreateItem = null;
    }

    IEnumerator WaitSpaweItem()
    {
        // Checks at the end of each frame, so a spawn waits through a pause or a stop.
        while(!GameManager.IsPlaying)
        {
            yield return new WaitForEndOfFrame();
        }

        SpaweItem();
    }

    public void DespaweEffectItem()
    {
        if (EffectItem != null)
        {
            ItemSpawner.SelfDespawe(SpwanerName, EffectItem);
        }

        EffectItem = null;
    }

    public void CreateEffect()
    {
        if (CreateItem == null)
        {
            return;
        }

        DespaweEffectItem();
        // The effect path comes from the parent's name, so a parent named Tree gives
        // Effect/FX_Tree. The effect is spawned with the item as its parent.
        string path = "Effect/FX_" + transform.parent.name;
        EffectItem = ItemSpawner.SelfSpawn(SpwanerName, path, CreateItem);
    }

    public void DelayDespaweItem(float delayTime)
    {
        Invoke("DespaweItem", delayTime);
    }
}
