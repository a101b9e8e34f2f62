// Two small parts of the headset scenes that Unity and the Pico SDK gave and src/ does not hold:
// - PvrControllerPose stands in for the Pico hand controller's tracked pose. The patient aims the
//   controller at what the host's click names (the click makes that object the EventSystem's
//   selected object): while the trigger goes down (left mouse, or the Pico trigger key), this moves
//   the pointer's "direction" marker onto the line toward the selected object when it has a
//   collider, so the pointer script's own ray hits it. Otherwise the controller points down, at
//   nothing.
// - CellLayout stands in for the layout groups (Grid/Vertical/Horizontal LayoutGroup) of the scene
//   files: it places the active children in cells, row by row.
using Pvr_UnitySDKAPI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace HostScenes
{
    public class PvrControllerPose : MonoBehaviour
    {
        public Transform direction;

        void Update()
        {
            bool trigger = Input.GetMouseButtonDown(0) || Controller.UPvr_GetKeyDown(0, Pvr_KeyCode.TRIGGER);
            EventSystem es = EventSystem.current;
            GameObject target = trigger && es != null ? es.currentSelectedGameObject : null;
            BoxCollider box = target != null ? target.GetComponent<BoxCollider>() : null;
            Vector3 toward = Vector3.down;
            if (box != null && box.enabled && target.activeInHierarchy)
            {
                toward = (target.transform.position - transform.position).normalized;
            }
            direction.position = transform.position + toward;
        }
    }

    public class CellLayout : MonoBehaviour
    {
        public Vector2 cell = new Vector2(100, 100);
        public int columns = 1;

        void LateUpdate()
        {
            int i = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf) continue;
                child.localPosition = new Vector3((i % columns) * cell.x, -(i / columns) * cell.y, 0);
                i++;
            }
        }
    }
}
