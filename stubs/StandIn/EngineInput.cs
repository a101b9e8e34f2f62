// Stand-in for Unity's input system and the EventSystem's standalone input module: the driver's
// key presses, clicks and drags become Input state for a frame, the OnMouse* messages of objects
// with a Collider, and pointer events sent through ExecuteEvents (bubbling to the nearest handler).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace StandIn
{
    public static partial class Engine
    {
        enum KeyEvent { Down, Up, Tap }
        static readonly List<(KeyCode key, KeyEvent ev)> keyQueue = new List<(KeyCode, KeyEvent)>();
        static readonly HashSet<KeyCode> tapped = new HashSet<KeyCode>();
        static readonly List<Action> pointerActions = new List<Action>();

        static void BeginInputFrame()
        {
            foreach (var (key, ev) in keyQueue)
            {
                if (ev == KeyEvent.Up) { Input.held.Remove(key); Input.up.Add(key); continue; }
                Input.held.Add(key); Input.down.Add(key);
                if (ev == KeyEvent.Tap) { Input.up.Add(key); tapped.Add(key); }
            }
            keyQueue.Clear();
        }

        static void EndInputFrame()
        {
            Input.down.Clear(); Input.up.Clear();
            foreach (var k in tapped) Input.held.Remove(k);
            tapped.Clear();
        }

        static void DispatchPointer()
        {
            var list = pointerActions.ToArray();
            pointerActions.Clear();
            foreach (var a in list) a();
        }

        /// <summary>Presses a key for one frame (GetKeyDown and GetKey in it, GetKeyUp in the next), then steps.</summary>
        public static void PressKey(KeyCode key)
        {
            keyQueue.Add((key, KeyEvent.Down));
            Frame();
            keyQueue.Add((key, KeyEvent.Up));
        }

        static void CheckClickable(GameObject go)
        {
            if (go == null) throw new ArgumentNullException(nameof(go));
            if (!go.activeInHierarchy) throw new InvalidOperationException("cannot point at inactive object '" + PathOf(go) + "'");
        }

        // where an object is on the screen (the centre of a RectTransform's rect)
        static Vector3 ScreenPoint(GameObject go)
        {
            Vector3 w = go.transform is RectTransform rt ? rt.TransformPoint(rt.rect.center) : go.transform.position;
            var cam = Camera.main;
            Vector3 s = cam != null ? cam.WorldToScreenPoint(w) : w;
            return new Vector3(s.x, s.y, 0f);
        }

        static bool HasCollider(GameObject go) => go.GetComponents<Collider>().Any(c => c.enabled);

        static PointerEventData NewPointer(GameObject go)
        {
            Vector2 pos = Input.mouse;
            return new PointerEventData(EventSystem.current)
            {
                position = pos, button = PointerEventData.InputButton.Left, eligibleForClick = true
            };
        }

        // the pointer moves onto go: exit for the objects it leaves, enter for those it reaches (go and its parents)
        static readonly List<GameObject> hoveredChain = new List<GameObject>();
        static void Hover(GameObject go, PointerEventData ped)
        {
            var chain = new List<GameObject>();
            for (var t = go.transform; t != null; t = t.parent) chain.Add(t.gameObject);
            foreach (var old in hoveredChain.ToArray())
                if (old != null && !chain.Contains(old)) ExecuteEvents.Execute(old, ped, ExecuteEvents.pointerExitHandler);
            foreach (var g in chain)
                if (!hoveredChain.Contains(g)) ExecuteEvents.Execute(g, ped, ExecuteEvents.pointerEnterHandler);
            hoveredChain.Clear();
            hoveredChain.AddRange(chain);
            ped.pointerEnter = go;
            ped.hovered.AddRange(chain);
        }

        // pointer enter, selection, pointer down; returns the object that took the press
        static GameObject Press(GameObject go, PointerEventData ped)
        {
            Hover(go, ped);
            var pressTarget = ExecuteEvents.GetEventHandler<IPointerDownHandler>(go) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            EventSystem.current?.SetSelectedGameObject(pressTarget ?? go);
            var pressed = ExecuteEvents.ExecuteHierarchy(go, ped, ExecuteEvents.pointerDownHandler)
                          ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            ped.pointerPress = pressed;
            ped.rawPointerPress = go;
            return pressed;
        }

        /// <summary>Clicks an object: mouse button 0 down and up in one frame at its screen point,
        /// OnMouseDown/OnMouseUp/OnMouseUpAsButton if it has a Collider, then pointer enter/down/up/click
        /// (bubbling to the nearest handler) and selection; then steps that frame.</summary>
        public static void Click(GameObject go)
        {
            CheckClickable(go);
            Input.mouse = ScreenPoint(go);
            keyQueue.Add((KeyCode.Mouse0, KeyEvent.Tap));
            pointerActions.Add(() =>
            {
                if (go == null || !go.activeInHierarchy) return;
                if (HasCollider(go))
                {
                    SendMessageTo(go, "OnMouseDown", null);
                    SendMessageTo(go, "OnMouseUp", null);
                    SendMessageTo(go, "OnMouseUpAsButton", null);
                }
                if (go == null || !go.activeInHierarchy) return;
                var ped = NewPointer(go);
                var pressed = Press(go, ped);
                if (pressed != null) ExecuteEvents.Execute(pressed, ped, ExecuteEvents.pointerUpHandler);
                var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
                if (pressed != null && pressed == clickHandler && ped.eligibleForClick)
                    ExecuteEvents.Execute(pressed, ped, ExecuteEvents.pointerClickHandler);
            });
            Frame();
        }

        /// <summary>Drags an object by (dx, dy) screen pixels over several frames: press (OnMouseDown,
        /// pointer down), moves (begin drag, drag, OnMouseDrag), release (pointer up, end drag,
        /// OnMouseUp, and OnMouseUpAsButton if the pointer is still over its collider); no click.</summary>
        public static void Drag(GameObject go, float dx, float dy)
        {
            const int moves = 5;
            CheckClickable(go);
            Input.mouse = ScreenPoint(go);
            bool collider = HasCollider(go);
            PointerEventData ped = null;
            GameObject pressed = null;
            keyQueue.Add((KeyCode.Mouse0, KeyEvent.Down));
            pointerActions.Add(() =>
            {
                if (collider) SendMessageTo(go, "OnMouseDown", null);
                ped = NewPointer(go);
                pressed = Press(go, ped);
                ped.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            });
            Frame();
            for (int i = 0; i < moves; i++)
            {
                var step = new Vector3(dx / moves, dy / moves, 0f);
                Input.mouse += step;
                pointerActions.Add(() =>
                {
                    ped.position = Input.mouse;
                    ped.delta = step;
                    if (!ped.dragging && ped.pointerDrag != null)
                    {
                        ped.dragging = true;
                        ped.eligibleForClick = false;
                        ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.beginDragHandler);
                    }
                    if (ped.pointerDrag != null) ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.dragHandler);
                    if (collider && go != null) SendMessageTo(go, "OnMouseDrag", null);
                });
                Frame();
            }
            keyQueue.Add((KeyCode.Mouse0, KeyEvent.Up));
            pointerActions.Add(() =>
            {
                ped.position = Input.mouse;
                ped.delta = Vector2.zero;
                if (pressed != null) ExecuteEvents.Execute(pressed, ped, ExecuteEvents.pointerUpHandler);
                if (ped.dragging && ped.pointerDrag != null) ExecuteEvents.Execute(ped.pointerDrag, ped, ExecuteEvents.endDragHandler);
                ped.dragging = false;
                ped.pointerPress = null;
                if (collider && go != null)
                {
                    SendMessageTo(go, "OnMouseUp", null);
                    if (ColliderUnderMouse() == go) SendMessageTo(go, "OnMouseUpAsButton", null);
                }
            });
            Frame();
        }

        static GameObject ColliderUnderMouse()
        {
            var cam = Camera.main;
            var ray = cam != null ? cam.ScreenPointToRay(Input.mouse) : new Ray(new Vector3(Input.mouse.x, Input.mouse.y, -1e6f), Vector3.forward);
            return Physics.Raycast(ray, out var hit) ? hit.collider.gameObject : null;
        }
    }
}
