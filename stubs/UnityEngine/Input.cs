// Stand-in for UnityEngine.Input and KeyCode (Unity engine): key and mouse state for the current
// frame, fed by the stand-in's driver (StandIn.Engine.PressKey/Click/Drag). A key
// pressed in a frame reads GetKeyDown and GetKey in that frame and GetKeyUp in the next.
// Also AndroidJavaClass/AndroidJavaObject, which exist only on an Android device.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static Vector3 mouse;
        public static Vector3 mousePosition => mouse;
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
    }

    public enum KeyCode
    {
        None = 0, Return = 13, Escape = 27,
        Alpha3 = 51, Alpha5 = 53, Alpha8 = 56,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, N = 110, O = 111, S = 115, W = 119, Y = 121,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        Mouse0 = 323,
        JoystickButton0 = 330, JoystickButton1 = 331
    }

    // The Java bridge exists only on an Android device; this machine is not one, so making one fails
    // as Unity's does off Android. The code only makes them when Application.platform is Android.
    public class AndroidJavaObject : IDisposable
    {
        protected AndroidJavaObject() { }
        public void Call(string methodName, params object[] args) => throw new PlatformNotSupportedException();
        public T Call<T>(string methodName, params object[] args) => throw new PlatformNotSupportedException();
        public void CallStatic(string methodName, params object[] args) => throw new PlatformNotSupportedException();
        public T CallStatic<T>(string methodName, params object[] args) => throw new PlatformNotSupportedException();
        public T GetStatic<T>(string fieldName) => throw new PlatformNotSupportedException();
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { throw new PlatformNotSupportedException("AndroidJavaClass " + className + ": no Java VM on this platform"); }
    }
}
