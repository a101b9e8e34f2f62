// Stands in for the jigsaw-puzzle kit's EventDispatcher and EventName (global namespace): named
// events with object[] arguments. SendEvent calls the handlers added for that name in the order
// they were added; a handler whose owner (a component) has been destroyed is dropped, so a scene
// that is loaded again does not answer twice. Adding the same handler twice adds it once.
using System;
using System.Collections.Generic;

public enum EventName
{
    GameSelect,         // args: game type ID
    GameSelectImage,    // args: Sprite, index of the picture in the game type
    BoardStartGame,     // args: Sprite, index
}

public static class EventDispatcher
{
    static readonly Dictionary<EventName, List<Action<object[]>>> handlers = new Dictionary<EventName, List<Action<object[]>>>();

    public static void Add(EventName name, Action<object[]> handler)
    {
        if (handler == null) return;
        List<Action<object[]>> list;
        if (!handlers.TryGetValue(name, out list))
        {
            list = new List<Action<object[]>>();
            handlers[name] = list;
        }
        if (!list.Contains(handler)) list.Add(handler);
    }

    public static void SendEvent(EventName name, params object[] args)
    {
        List<Action<object[]>> list;
        if (!handlers.TryGetValue(name, out list)) return;
        list.RemoveAll(Gone);
        foreach (var handler in list.ToArray())
        {
            if (Gone(handler)) continue;
            handler(args);
        }
    }

    static bool Gone(Action<object[]> handler)
    {
        var owner = handler.Target as UnityEngine.Object;
        return !ReferenceEquals(owner, null) && owner == null;
    }
}
