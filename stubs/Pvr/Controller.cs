// Stands in for the Pico VR SDK's controller API (namespace Pvr_UnitySDKAPI: Controller,
// Pvr_KeyCode, SwipeDirection). The headset controller is a device; here it is fed by the host's
// input: the TRIGGER of controller 0 is the key JoystickButton0 (JoystickButton1 for controller 1),
// pressed through the engine's Input (StandIn.Engine.PressKey); a swipe on the touchpad of
// controller 0 is an arrow key (UpArrow = SwipeUp, and so on).
using UnityEngine;

namespace Pvr_UnitySDKAPI
{
    public enum Pvr_KeyCode
    {
        TRIGGER,
    }

    public enum SwipeDirection
    {
        No,
        SwipeUp,
        SwipeDown,
        SwipeLeft,
        SwipeRight,
    }

    public static class Controller
    {
        public static bool UPvr_GetKeyDown(int hand, Pvr_KeyCode key)
        {
            if (key != Pvr_KeyCode.TRIGGER) return false;
            return Input.GetKeyDown(hand == 1 ? KeyCode.JoystickButton1 : KeyCode.JoystickButton0);
        }

        public static SwipeDirection UPvr_GetSwipeDirection(int hand)
        {
            if (hand != 0) return SwipeDirection.No;
            if (Input.GetKeyDown(KeyCode.UpArrow)) return SwipeDirection.SwipeUp;
            if (Input.GetKeyDown(KeyCode.DownArrow)) return SwipeDirection.SwipeDown;
            if (Input.GetKeyDown(KeyCode.LeftArrow)) return SwipeDirection.SwipeLeft;
            if (Input.GetKeyDown(KeyCode.RightArrow)) return SwipeDirection.SwipeRight;
            return SwipeDirection.No;
        }
    }
}
