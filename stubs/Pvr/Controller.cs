// Stands in for the Pico VR SDK's controller API (namespace Pvr_UnitySDKAPI: Controller,
// Pvr_KeyCode, SwipeDirection). The headset controller is a device; here it is fed by the host's
// input: the TRIGGER of controller 0 is the key JoystickButton0 (JoystickButton1 for controller 1),
// pressed through the engine's Input (StandIn.Engine.PressKey). Swipes are given with SetSwipe,
// a stand-in setter for the host and tests: the swipe is seen during the next frame that reads it.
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
        static readonly SwipeDirection[] swipe = new SwipeDirection[2];
        static readonly int[] setFrame = new int[2];
        static readonly int[] readFrame = { -1, -1 };

        public static bool UPvr_GetKeyDown(int hand, Pvr_KeyCode key)
        {
            if (key != Pvr_KeyCode.TRIGGER) return false;
            return Input.GetKeyDown(hand == 1 ? KeyCode.JoystickButton1 : KeyCode.JoystickButton0);
        }

        public static SwipeDirection UPvr_GetSwipeDirection(int hand)
        {
            int h = hand == 1 ? 1 : 0;
            if (swipe[h] == SwipeDirection.No) return SwipeDirection.No;
            int frame = Time.frameCount;
            if (readFrame[h] < 0)
            {
                // Not read yet: it is seen if this frame is the one it was given in or the next.
                if (frame < setFrame[h] || frame > setFrame[h] + 1)
                {
                    swipe[h] = SwipeDirection.No;
                    return SwipeDirection.No;
                }
                readFrame[h] = frame;
            }
            if (frame == readFrame[h]) return swipe[h];
            swipe[h] = SwipeDirection.No;
            return SwipeDirection.No;
        }

        // Stand-in driver (not an SDK member): a swipe on the touchpad of controller `hand`.
        public static void SetSwipe(SwipeDirection direction, int hand = 0)
        {
            int h = hand == 1 ? 1 : 0;
            swipe[h] = direction;
            setFrame[h] = Time.frameCount;
            readFrame[h] = -1;
        }
    }
}
