// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI): finds the Graphics of its Canvas under a
// screen point (active, enabled, raycastTarget, inside their RectTransform), topmost first.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
        public override Camera eventCamera
        {
            get
            {
                var canvas = GetComponent<Canvas>();
                if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay) return null;
                return canvas.worldCamera;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            if (GetComponent<Canvas>() == null) return;
            var cam = eventCamera;
            var graphics = GetComponentsInChildren<Graphic>();   // hierarchy order: later ones are drawn on top
            var hits = new List<RaycastResult>();
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                var g = graphics[i];
                if (!g.IsActive() || !g.raycastTarget || g.rectTransform == null) continue;
                if (!RectTransformUtility.RectangleContainsScreenPoint(g.rectTransform, eventData.position, cam)) continue;
                hits.Add(new RaycastResult
                {
                    gameObject = g.gameObject,
                });
            }
            resultAppendList.AddRange(hits);
        }
    }
}
