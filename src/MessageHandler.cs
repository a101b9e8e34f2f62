/*
 * Parses queued raw frames with BluethParamsFactory.Prase and hands each resulting object to
 * OnMsg, at most one per Unity frame, so a burst of 5 frames takes 5 updates to deliver. The
 * singleton is created on first use and kept across scene loads.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds raw frames on a locked queue and hands them out on the main thread, so PushData may be
/// called from a transport callback.
/// </summary>
public class MessageHandler : MonoBehaviour {
    public Action<BluethParams> OnMsg;
    private static MessageHandler instance = null;

    /// <summary>
    /// Creates a GameObject with this component on first access; instance is assigned only here,
    /// not in Awake.
    /// </summary>
    public static MessageHandler Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject sObj = new GameObject();
                instance = sObj.AddComponent<MessageHandler>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        // Keeps the handler, its queue and the OnMsg delegates alive across scene changes.
        DontDestroyOnLoad(gameObject);
    }
    Queue<byte[]> commandQueue = new Queue<byte[]>();

    public void PushData(byte[] data)
    {
        lock (commandQueue) commandQueue.Enqueue(data);
    }


    // Update is called once per frame
    void Update () {
        // The lock also covers parsing and the OnMsg call, so a PushData call from another thread
        // waits until the handler returns.
        lock (commandQueue)
        if (commandQueue.Count>0)
        {
           byte[]  data = commandQueue.Dequeue();
            // With no subscriber the frame is still dequeued and dropped. Frames that fail to
            // parse are dropped without a message.
            if (OnMsg != null)
            {
            
                BluethParams param=BluethParamsFactory.Prase(data);
                if (param != null)
                {
                    OnMsg(param);
                }
               
            }
        }
	}
    private void OnDestory()
    {
        OnMsg = null;
    }

    public void test()
    {
    }

    void test1(BluethParams p) {
        switch (p.Type)
        {
            case Command.SyncPoint:
                BluethParamsSyncPoint bct = (BluethParamsSyncPoint)p;
                Vector3 vbct = bct.Point;
                break;
        }
        BluethParamsSyncPoint pnode = new BluethParamsSyncPoint(new Vector3(0, 0, 0));
       
        BluethParamsOpenScene oc=new BluethParamsOpenScene(1);

        byte[] da = pnode.GenerateBits();
    }
}
