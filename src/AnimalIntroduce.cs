using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen-space label that names its target and returns itself to the pool after the configured
/// show time.
/// </summary>
public class AnimalIntroduce : MonoBehaviour
{
    public Text IntroduceText;
    private RectTransform rectTransform;
    private Transform target;

    void OnSpawned(PathologicalGames.SpawnPool pool)
    {
        // The despawn timer starts on every spawn from the pool, so each reuse shows for
        // IntroduceShowTime seconds.
        Invoke("DespaweItem", AnimalIntroduceManager.Instance.IntroduceShowTime);
    }

    public void SetIntroduceTarget(Transform target)
    {
        if (IntroduceText == null || target == null)
        {
            Debug.LogWarning("AnimalIntroduce IntroduceText is null or Target is null.");
            return;
        }

        this.target = target;
        // The target's object name is the lookup key for the displayed text.
        IntroduceText.text = WordConfig.Instance.EnToCn(target.name);
        Introduce();
    }

    public void Introduce()
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }

        if (target == null || rectTransform == null)
        {
            return;
        }

        Vector3 position = Camera.main.WorldToScreenPoint(target.position);
        Vector2 localPoint;
        // The point is taken into the parent's space, where anchoredPosition lies. A null camera is
        // passed, which fits a screen-space overlay canvas; the position is left unchanged when the
        // point falls outside the parent's rectangle.
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform.parent as RectTransform, position, null, out localPoint))
        {
            rectTransform.anchoredPosition = localPoint;
        }
    }

    public void DespaweItem()
    {
        PoolManagerHelper.Instance.Despawe(transform);
    }
}
