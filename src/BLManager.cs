/*
 * Runs a single-client TCP server on the device's IPv4 address and port 10000, queues outgoing
 * commands and watches for heartbeats from the connected peer. Init subscribes to MessageHandler
 * and calls StartUp, which binds the socket and starts a thread that accepts connections. The
 * admitted client gets its own receive thread that hands raw bytes to MessageHandler. Update
 * drains the send queue one message at a time and restarts the app when no heartbeat arrives for
 * too long. Close, which OnDestroy and BreakConnect also call, tears down sockets and threads. The
 * flags deviceStart and deviceConnected are written by background threads and read on the main
 * thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class BLManager : MonoBehaviour
{
    [SerializeField] private GameObject bleItemPrefab;
    [SerializeField] private GameObject content;
    [SerializeField] private GameObject panel;

    /// <summary>
    /// True while a client is admitted. The accept thread sets it; it is cleared when the receive
    /// thread ends or on Close. It gates the send queue and the heartbeat watchdog in Update.
    /// </summary>
    private bool deviceConnected;
    /// <summary>
    /// True once StartUp has bound and started listening. Close clears it before closing the socket
    /// so the accept loop knows to exit. SendCommandNow writes to sockets only while it is set.
    /// </summary>
    private bool deviceStart;
    public static BLManager Instance;

    private string NetworkName = "RensaRo";
    private string ClientName = "VA";
    /// <summary>
    /// Init replaces this with the address from HttpManager.GetIP before StartUp binds to it.
    /// </summary>
    private string _ip = "192.168.30.18";
    public static bool isServer = false;
    private int _port = 10000;
    private Socket _server;
    /// <summary>
    /// Holds at most one socket, because the accept loop closes any second connection. Every access
    /// is locked, since the accept, receive and main threads all touch it.
    /// </summary>
    private List<Socket> _clientList = new List<Socket>();
    private Thread _acceptClientConnectThread;
    /// <summary>
    /// Epoch seconds, from local DateTime.Now, of the last heartbeat. 0 means unset, so the first
    /// connected Update seeds it; it is reset to 0 when the receive thread ends.
    /// </summary>
    private double m_TimeStamp;
    /// <summary>
    /// Seconds without a heartbeat before Update calls RestApp.
    /// </summary>
    private double DIS_CONNECT_TIME = 30;

    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Pending commands with their callbacks, filled by SendCommand and drained by Update one entry
    /// per interval.
    /// </summary>
    private Queue<KeyValuePair<byte[], Action>> msgNeedSendQueue = new Queue<KeyValuePair<byte[], Action>>();

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// Returns whether a client is connected. When none is, it also opens the panel, so callers can
    /// simply bail out on false.
    /// </summary>
    public bool CheckBle()
    {
        if (!deviceConnected)
        {
            panel.gameObject.SetActive(true);
            return false;
        }
        return true;
    }

    public void Show()
    {
        panel.gameObject.SetActive(true);
        RefreshBleItem();
    }

    public void Hide()
    {
        panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs the full Close, which also stops the server and unsubscribes from MessageHandler. The
    /// callback then runs synchronously.
    /// </summary>
    public void BreakConnect(Action onfinished = null)
    {
        deviceConnected = false;
        Close();
        if (onfinished != null)
        {
            onfinished();
        }
    }

    /// <summary>
    /// Subscribes the heartbeat handler before starting the server, so heartbeats from the first
    /// client are seen. deviceStart keeps a repeated Init from binding the port twice.
    /// </summary>
    public void Init()
    {
        MessageHandler.Instance.OnMsg += BLManagerActive;
        _ip = HttpManager.GetIP(ADDRESSFAM.IPv4);
        if (!deviceStart)
            StartUp();
    }

    /// <summary>
    /// Copy of Time.time taken each Update, so ParseCommand, which runs on a receive thread, has a
    /// frame time to stamp lastHeartRecTime with.
    /// </summary>
    private float time;
    private float lastHeartRecTime = -1;

    private enum ClientStatus
    {
        starting,
        connected,
        disconnected,
        waitConnect,
        disconecting,
        waitRestApp
    }

    private ClientStatus clientStatus;
    private float sendCmdTimer;
    void Update()
    {
        time = Time.time;
        // Throttles sending to one queued command every 0.125 s, at most 8 per second. While no
        // client is connected, nothing is dequeued and the queue keeps growing.
        if (Time.time - sendCmdTimer > 0.125f && deviceConnected)
        {
            sendCmdTimer = Time.time;
            if (msgNeedSendQueue.Count > 0)
            {
                var msg = msgNeedSendQueue.Dequeue();
                SendCommandNow(msg.Key, msg.Value);
            }
        }

        if (deviceConnected)
        {
            // Watchdog: seconds since 1970 are compared with the last heartbeat stamp. Example:
            // stamp 1000 and now 1031 gives 31 > 30, so RestApp runs; a heartbeat at 1020 would
            // have moved the stamp and avoided it.
            TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
            if (m_TimeStamp == 0d)
            {
                m_TimeStamp = ts.TotalSeconds;
            }
            if (ts.TotalSeconds - m_TimeStamp > DIS_CONNECT_TIME)
            {
                Debug.Log("重启");
                RestApp();
            }
        }
    }

    /// <summary>
    /// Android only: gets the app's own launch intent from the package manager and starts it from
    /// the current activity. The argument is not read, and other platforms do nothing.
    /// </summary>
    public void RestApp(int i)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
                AndroidJavaObject packageName = currentActivity.Call<AndroidJavaObject>("getPackageName");
                AndroidJavaObject intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
                intent.Call<AndroidJavaObject>("addFlags", 0x04000000);
                currentActivity.Call("startActivity", intent);
            }
        }
    }
    
    /// <summary>
    /// Android only: wraps the launch intent in a one-shot PendingIntent, asks AlarmManager to fire
    /// it one second from now, then kills the current process so the alarm relaunches the app.
    /// </summary>
    public void CloseApp()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                int FLAG_ONE_SHOT = 0x40000000;
                string Context_ALARM_SERVICE = "alarm";
                int RESTART_APP_TIME = 1;

                AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getBaseContext");
                AndroidJavaObject packageManager = context.Call<AndroidJavaObject>("getPackageManager");
                AndroidJavaObject packageName = context.Call<AndroidJavaObject>("getPackageName");
                AndroidJavaObject intent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", packageName);
                AndroidJavaObject applicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
                AndroidJavaClass jcPendingIntent = new AndroidJavaClass("android.app.PendingIntent");
                AndroidJavaObject pendingIntent = jcPendingIntent.CallStatic<AndroidJavaObject>("getActivity", applicationContext, 0, intent, FLAG_ONE_SHOT);
                //重启APP跳转必须先关闭APP，否则会无响应。
                long curTimeTicks = System.DateTime.Now.Ticks;
                DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                long curTimeMillis = (curTimeTicks - startTime.Ticks) / TimeSpan.TicksPerMillisecond;//通过当前时间和开始时间相减，得到毫秒值。
                long triggerTime = curTimeMillis + 1000;
                AndroidJavaClass alarmManager;
                using (AndroidJavaClass jc = new AndroidJavaClass("android.app.AlarmManager"))
                {
                    alarmManager = currentActivity.Call<AndroidJavaClass>("getSystemService", Context_ALARM_SERVICE);
                    alarmManager.Call("set", RESTART_APP_TIME, triggerTime, pendingIntent);
                    AndroidJavaClass process = new AndroidJavaClass("android.os.Process");
                    // Must come after the alarm is registered, since nothing runs once the process
                    // is killed.
                    process.CallStatic("killProcess", process.CallStatic<int>("myPid"));
                }
            }
        }
    }
    /// <summary>
    /// Android only: passes the current activity to the static restartApplication2 of a Java class
    /// bundled with the app. The watchdog in Update calls this overload.
    /// </summary>
    public void RestApp()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass restartApp = new AndroidJavaClass("com.example.restapp.RestartApp"))
            {
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                restartApp.CallStatic("restartApplication2", currentActivity);
            }
        }
    }
    private void RefreshBleItem()
    {
    }

    /// <summary>
    /// Runs on a receive thread. A parsed heartbeat updates lastHeartRecTime, but MessageHandler
    /// receives every raw chunk, parsed or not.
    /// </summary>
    protected void ParseCommand(byte[] bytes)
    {
        var msg = BluethParamsFactory.Prase(bytes);
        if(msg != null)
        {
            if(msg.Type == Command.Heart)
                lastHeartRecTime = time;
        }
        MessageHandler.Instance.PushData(bytes);
    }

    /// <summary>
    /// Bypasses the queue. Bytes go to all clients only once the server has started. The callback
    /// still runs and true is still returned when nothing was sent, because Send catches per-socket
    /// errors. Returns false only if SendAll or the callback throws.
    /// </summary>
    public bool SendCommandNow(byte[] bytes, Action callback = null)
    {
        try
        {
            if (deviceStart)
                SendAll(bytes);

            if (callback != null)
            {
                callback();
            }
            return true;
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
            return false;
        }
    }
    /// <summary>
    /// Queues rather than sends. Update later hands the pair to SendCommandNow, so the callback
    /// fires on the main thread after the send attempt.
    /// </summary>
    public void SendCommand(byte[] bytes, Action callback = null)
    {
        msgNeedSendQueue.Enqueue(new KeyValuePair<byte[], Action>(bytes, callback));
    }

    /// <summary>
    /// Drops all pending commands and their callbacks unsent.
    /// </summary>
    public void ClearCmd()
    {
        msgNeedSendQueue.Clear();
    }
    /// <summary>
	/// 启动服务器
	/// </summary>
	public void StartUp()
    {
        // Uses a backlog of 30 pending connections. deviceStart is set only after Bind, Listen and
        // the thread start all succeed. On failure the error is logged and the flag stays false,
        // so a later Init tries again.
        try
        {
            _server = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            EndPoint point = new IPEndPoint(IPAddress.Parse(_ip), _port);
            this._server.Bind(point);
            this._server.Listen(30);
            _acceptClientConnectThread = new Thread(AcceptClientConnect);
            _acceptClientConnectThread.Start();
            deviceStart = true;
            Debug.Log("已开启：" + _ip);
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    /// <summary>
    /// 监听客户端的连接
    /// </summary>
    public void AcceptClientConnect()
    {
        // Blocks in Accept and admits one client at a time: a new socket is closed at once while
        // one is listed. After Close clears deviceStart and closes the listener, Accept throws and
        // the loop breaks. Other errors are logged and accepting goes on.
        while (true)
        {
            try
            {
                Socket clientSocket = _server.Accept();
                lock (_clientList)
                if (_clientList.Count < 1)
                {
                    _clientList.Add(clientSocket);
                    deviceConnected = true;
                    IPEndPoint iPEndPoint = clientSocket.RemoteEndPoint as IPEndPoint;
                    Debug.Log("Connent...." + iPEndPoint.Address.ToString() + iPEndPoint.Port);
                    // The admitted client gets its own thread running AcceptMsg, with the socket
                    // as its argument.
                    Thread thread = new Thread(AcceptMsg);
                    thread.Start(clientSocket);
                }
                else
                {
                    clientSocket.Close();
                }
            }
            catch (Exception e)
            {
                if (!deviceStart) break;
                Console.WriteLine(e.Message);
            }
        }
    }

    /// <summary>
    /// 持续监听客户端信息，使用单独线程（块阻塞线程）
    /// </summary>
    /// <param name="obj"></param>
    public void AcceptMsg(object obj)
    {
        Socket clientSocket = obj as Socket;
        // Each Receive result is copied into a new array of exactly len bytes, so ParseCommand
        // never sees leftover bytes from an earlier read.
        byte[] bytes = new byte[clientSocket.ReceiveBufferSize];
		IPEndPoint iPEndPoint = clientSocket.RemoteEndPoint as IPEndPoint;
        try
        {
            while (true)
            {
				int len = clientSocket.Receive(bytes);
				// A zero-length read means the peer closed the connection, so the socket leaves
				// the list and the loop ends.
				if (len > 0)
                {
                    ParseCommand(new ArraySegment<byte>(bytes, 0, len).ToArray());
                }
                else
                {
                    lock (_clientList) _clientList.Remove(clientSocket);
                    break;
                }
            }
        }
        catch (SocketException e)
        {
            Console.WriteLine(e.Message);
            lock (_clientList) _clientList.Remove(clientSocket);
        }
        // Runs on both exit paths. With the socket gone from the list, the accept thread admits
        // the next client. Zeroing m_TimeStamp makes the watchdog reseed on the next connection
        // instead of counting from the old heartbeat.
        clientSocket.Close();
        deviceConnected = false;
        m_TimeStamp = 0d;
    }

    /// <summary>
    /// 发送数据
    /// </summary>
    public void Send(byte[] strBytes, Socket client)
    {
        try
        {
            client.Send(strBytes);
        }
        catch (Exception e)
        {
            Console.WriteLine(e.Message);
        }
    }

    /// <summary>
    /// Sends the same bytes to every listed client under the lock. A failure on one socket is
    /// logged by Send and doesn't stop the rest.
    /// </summary>
    public void SendAll(byte[] strBytes)
    {
        lock (_clientList)
        for (int i = 0; i < _clientList.Count; i++)
        {
            Send(strBytes, _clientList[i]);
        }
    }
    /// <summary>
    /// 关闭连接,关闭行为可以修改
    /// </summary>
    public void Close()
    {
        lock (_clientList)
        {
            if (_clientList.Count > 0)
            {
                for (int i = 0; i < _clientList.Count; i++)
                {
                    _clientList[i].Close();
                }
            }
            _clientList.Clear();
        }
        // Cleared before _server.Close so the accept loop, woken by the resulting exception, sees
        // it and breaks. Otherwise the Join below would wait forever.
        deviceStart = false;
        _server.Close();
        _acceptClientConnectThread?.Join();
        MessageHandler.Instance.OnMsg -= BLManagerActive;
        deviceConnected = false;
        Debug.Log("已关闭：Server");
    }
    private void OnDestroy()
    {
        Close();
    }

    /// <summary>
    /// Heartbeat handler subscribed in Init. Each Heart sets m_TimeStamp to the current epoch
    /// seconds, which keeps the watchdog in Update from firing.
    /// </summary>
    public void BLManagerActive(BluethParams p)
    {
        switch (p.Type)
        {
            case Command.Heart:
                Debug.Log("Heart");
                TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
                m_TimeStamp = ts.TotalSeconds;
                break;
            default:
                break;
        }
    }
}
