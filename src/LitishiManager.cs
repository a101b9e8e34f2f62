/*
 * Runs a stereo-band test between a server instance and a client instance. The server's state
 * machine draws one level at a time in both eye panels and sends it to the client with
 * SendCommand. The client rebuilds the same four bands in SetLevel, and when the patient taps a
 * left band it sends back the level and the chosen index. OnMsg on the server compares that index
 * with the level's stored target, records a far or near result and moves status on, so the far
 * round runs first, then the near round, then submit. Both sides build the levelData table in
 * Start, keyed 1–12 for far and 13–24 for near.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class LitishiManager : MonoBehaviour
{
    public BLManager bLManager;
    public Transform leftEyeContent;
    public Transform rightEyeContent;
    public GameObject itemPrefab;
    public List<Sprite> sprites = new List<Sprite>();
    public bool isServer=true;
    public GameObject submitPanel;
    //当前是第几关，右眼从当前开始向后找最多找5关，如果都没有则当前测试结果即为小于5级视敏度。
    int totleLevel = 12;
    //默认从最轻的一关开始即最小图，如果右眼没找到，在此级别向大图找。
    int currentLevel = 1;
    /// <summary>
    /// Keys 1–12 hold the far levels and 13–24 the near copies. Each value is {band width, a second
    /// figure, target index, sprite index}. The last two are drawn once in Start, so a level's
    /// target and picture stay fixed for the whole scene, and each device draws its own pair.
    /// </summary>
    Hashtable levelData = new Hashtable();
 
    #region statue
    enum Status { 
        Idle,
        left,
        leftWait,
        right,
        RightWait,
        submit ,
        End,
    }
    /// <summary>
    /// Stays Idle until WaitClientLoad runs. In left or right, the next Update draws one level.
    /// leftWait and RightWait then hold until the client's SyncPoint reply arrives.
    /// </summary>
    Status status;
    #endregion

    #region result

    int currentTargetId = 0;
    int resultFar;//左眼测试结果
    /// <summary>
    /// Near-round counterpart of resultFar, set in the RightWait branch of OnMsg.
    /// </summary>
    int resultClose;
    #endregion
    // Start is called before the first frame update
    void Start()
    {
        // The scene must contain an object named MainManager(Clone) that carries a BLManager,
        // because every command is sent through it.
        bLManager = GameObject.Find("MainManager(Clone)").GetComponent<BLManager>();
        MessageHandler.Instance.OnMsg += OnMsg;
        //建立级别与难易程度的函数关系，写在函数中。
        levelData[1] = new List<float> { 80, 1200, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[2] = new List<float> { 67, 1000, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[3] = new List<float> { 53, 800, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[4] = new List<float> { 40, 600, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[5] = new List<float> { 27, 400, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[6] = new List<float> { 13, 200, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[7] = new List<float> { 7, 100, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[8] = new List<float> { 5, 80, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[9] = new List<float> { 4, 60, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[10] = new List<float> { 3, 40, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[11] = new List<float> { 2, 30, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[12] = new List<float> { 1, 15, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };


        //建立级别与难易程度的函数关系，写在函数中。
        levelData[1+ 12] = new List<float> { 80, 1200, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[2 + 12] = new List<float> { 67, 1000, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[3 + 12] = new List<float> { 53, 800, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[4 + 12] = new List<float> { 40, 600, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[5 + 12] = new List<float> { 27, 400, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[6 + 12] = new List<float> { 13, 200, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[7 + 12] = new List<float> { 7, 100, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[8 + 12] = new List<float> { 5, 80, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[9 + 12] = new List<float> { 4, 60, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[10 + 12] = new List<float> { 3, 40, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[11 + 12] = new List<float> { 2, 30, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        levelData[12 + 12] = new List<float> { 1, 15, UnityEngine.Random.Range(0, 4), UnityEngine.Random.Range(0, 12) };
        status = Status.Idle;
        // Only the server runs the state machine. A client stays Idle and acts only on incoming
        // messages.
        if (isServer)
        {
            StartCoroutine(WaitClientLoad());
        }
    }

    IEnumerator WaitClientLoad()
    {
        // Update draws nothing while status is Idle, so this delay is what starts the far round.
        yield return new WaitForSeconds(2f);
        status = Status.left;
    }
    /// <summary>
    /// Serves both roles: a client redraws from SetLitiImage, while the server grades SyncPoint
    /// replies. The as cast yields null if the payload type does not match the command.
    /// </summary>
    private void OnMsg(BluethParams p)
    {
        Debug.Log("接受到的消息Type：" + p.Type);
        switch (p.Type)
        {
            case Command.OpenScene:
                if (!isServer) { }
                break;
            case Command.SetLitiImage:
                if (!isServer)
                {
                    BluethParamsLiTiImage bl = p as BluethParamsLiTiImage;
                    SetLevel(bl);
                }
                break;
            case Command.SyncPoint:
                if (isServer)
                {
                    BluethParamsSyncPoint bl = p as BluethParamsSyncPoint;
                    // The client packs its reply as Vector3(level, chosen index, 0), so x and y
                    // are truncated back to ints here.
                    int level = (int)bl.Point.x;
                    int answer = (int)bl.Point.y;

                    // This is set before branching so that the branches below can treat level - 1
                    // as the last level passed. The table row is read using the status as it
                    // stands before any change.
                    currentLevel = level - 1;
                    //用静态表来做
                    List<float> data = levelData[status == Status.RightWait ? level + 12 : level] as List<float>;
                    int targetIndex = (int)data[2]; //指针方向
                    // Example for the far round: a correct answer at level 3 sets resultFar to 2
                    // and currentLevel to 3, so the next Update draws level 4. A wrong answer at
                    // level 4 sets resultFar to 4 and currentLevel to 0, so the next Update draws
                    // near level 1 (key 13).
                    if (status == Status.leftWait)
                    {
                        //判断右眼选择的坐标和左眼坐标是否相同
                        if (answer == targetIndex)
                        {
                            /*相同代表已经有了一定的难度值*/
                            if (level == 12)
                            {
                                /*我们设定12是所以召唤同时召唤左右眼测试，12为最小尺寸，认为12级别已经算合超常*/
                                resultFar = level;
                                // Resetting to 0 makes the next Update draw level 1, the widest
                                // band, for the near round.
                                currentLevel = 0;
                                status = Status.right;
                            }
                            else
                            {
                                // currentLevel is level - 1 at this point, so the far result is the
                                // last level passed before this one. Left then redraws at level + 1.
                                resultFar = currentLevel;//把上次的结果作为左眼结果
                                currentLevel = level;//让右眼从当前等级开始测试
                                status = Status.left;
                                /*发送左眼新级别图片*/
                            }
                        }
                        else
                        {
                            //不相同，从最简单的开始reset。
                            resultFar = level;
                            currentLevel = 0;
                            status = Status.right;
                        }
                    }
                    else if (status == Status.RightWait)
                    {
                        // Mirrors the far branch, except that a wrong answer or a pass at level 12
                        // moves to submit, where Update does nothing further.
                        if (answer == targetIndex)
                        {
                            if (level == 12)
                            {
                                resultClose = level;
                                currentLevel = 0;
                                status = Status.submit;
                            }
                            else
                            {
                                resultClose = currentLevel;
                                currentLevel = level;//让右眼从当前等级开始测试
                                status = Status.right;
                            }
                        }
                        else
                        {
                            //不相同，从最简单的开始reset
                            resultClose = level;
                            currentLevel = 0;
                            status = Status.submit;

                        }

                    }
                }
                break;

        }
    }
    /// <summary>
    /// Runs on the server only. Both eye panels get the same four bands with the same target, so
    /// what the operator sees matches what the patient sees; the client is sent the same level.
    /// </summary>
    void SetLevelItems(int level,int spriteId,int targetId,bool isFar) {
        //在当前左眼画面
        if (!isServer) { 
            return; 
        }
       
        // The level is sent before the panels are rebuilt; this one message is all the client
        // needs to draw the same layout.
        bLManager.SendCommand(new BluethParamsLiTiImage(targetId, level, spriteId, isFar).GenerateBits(), null);
        //In content
        foreach (Transform child in leftEyeContent.transform) {
            // Destroy is deferred to the end of the frame, so the old bands remain children until
            // then, with the new ones added after them.
            Destroy(child.gameObject);
        }
        // When isFar is false, the near key level + 12 is used. Only the width in data[0] goes to
        // the items, and data[2] picks which band is flagged as the target.
        var data = levelData[isFar?level: level + 12] as List<float>;
        var interval = data[0];//带状宽度
        for (int i = 0; i < 4; i++) {
            //左眼显示4个带状，1个是金色（目标），其余三个是蓝色（诱饵）
          
            var target = (int)data[2] == i;//生成难度系数的目标以供测试。
            GameObject go = Instantiate(itemPrefab, leftEyeContent);
            // A null callback is passed, so the server's bands send no selection.
            go.GetComponent<LitiItem>().Ini(sprites[spriteId], level, targetId,isFar,target, interval,null);
          
        }
        foreach (Transform child in rightEyeContent.transform)
        {
            Destroy(child.gameObject);
        }
        for (int i = 0; i < 4; i++)
        {
            var target = (int)data[2] == i;//生成难度系数的目标以供测试。

            GameObject go = Instantiate(itemPrefab, rightEyeContent);
            go.GetComponent<LitiItem>().Ini(sprites[spriteId], level, targetId,isFar, target, interval,null);
        }
    }
    /// <summary>
    /// Client-side counterpart of SetLevelItems. It takes the level, target, sprite and eye from
    /// the message and reads only the band width from its own levelData. That matters because the
    /// client's random target and sprite draws in Start differ from the server's.
    /// </summary>
    void SetLevel(BluethParamsLiTiImage bp)
    {
        if (isServer)
        {
            return;
        }
        //In content
        List<Transform> childrenPool = new List<Transform>();
        // Children are detached before Destroy because Destroy waits until the end of the frame;
        // without SetParent(null), childCount would never drop and this loop would not end.
        while (leftEyeContent.transform.childCount > 0)
        {
            Transform child=leftEyeContent.transform.GetChild(0);
            childrenPool.Add(child);
            child.SetParent(null);
        }
        foreach (Transform child in childrenPool)
        {
            Destroy(child.gameObject);
        }

        //左眼
        var data = levelData[ bp.IsFar? bp.Level: bp.Level + 12] as List<float>;
        var interval = data[0];//带状宽度
        for (int i = 0; i < 4; i++)
        {
            
            //左眼显示4个带状，1个是金色（目标），其余三个是蓝色（诱饵）
           
            var target = bp.LitiId == i;//生成难度系数的目标以供测试。


            GameObject go = Instantiate(itemPrefab, leftEyeContent);
            // Only the left-eye bands get a callback. A tap first disables every left band, then
            // sends Vector3(level, chosen index, 0) for the server's SyncPoint handler.
            go.GetComponent<LitiItem>().Ini(sprites[bp.ImageId], bp.Level,bp.LitiId,bp.IsFar, target, interval, (leve, selected) =>
            {
                foreach (Transform item in leftEyeContent.transform) {
                    item.GetComponent<LitiItem>().DisableBtn();
                }
                //通知服务器我选择中的箭头方向。
                //每个关卡四个箭头，四个箭头中随机含有一个目标。
                BluethParamsSyncPoint p = new BluethParamsSyncPoint(new Vector3(leve, selected, 0));

                bLManager.SendCommand(p.GenerateBits(), null);
            });
        }
        //右眼
        childrenPool.Clear();
        while (rightEyeContent.transform.childCount > 0)
        {
            Transform child = rightEyeContent.transform.GetChild(0);
            childrenPool.Add(child);
            child.SetParent(null);
        }
        foreach (Transform child in childrenPool)
        {
            Destroy(child.gameObject);
        }
        for (int i = 0; i < 4; i++)
        {
            var target = bp.LitiId == i;//生成难度系数的目标以供测试。


            GameObject go = Instantiate(itemPrefab, rightEyeContent);
            go.GetComponent<LitiItem>().Ini(sprites[bp.ImageId],bp.Level,bp.LitiId,bp.IsFar,target, interval,null);
            // Right-eye bands are display only and are disabled right after they are created.
            go.GetComponent<LitiItem>().DisableBtn();
        }
      
    }

    public void BackToMainScene()
    {
        BluethParamsOpenScene bs = new BluethParamsOpenScene(0);
        // The scene load sits in the send callback, so it runs only when SendCommand invokes it
        // after the OpenScene(0) command.
        bLManager.SendCommand(bs.GenerateBits(), () => { SceneManager.LoadScene("Splash", LoadSceneMode.Single); });
    }
    public void Submit() {
    }
    public void ShowSubmitPanel()
    {
        if (!submitPanel.activeSelf) {
            submitPanel.SetActive(true);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // The client never advances status; it redraws only when a SetLitiImage message arrives.
        if (!isServer) { return; }
        var btId = 0;
        switch (status)
        {
            case Status.left:
                //生成随机带状组合
                //获取当前等级的难度。
                btId = currentLevel + 1;
                // currentLevel counts the levels passed, so the level drawn is currentLevel + 1: 1
                // after a reset, up to 12. Its row supplies the sprite index data[3] and the
                // target index data[2].
                List<float> farData = (levelData[btId]) as List<float>;
                //左眼场景生成
                SetLevelItems(currentLevel + 1, (int)farData[3], (int)farData[2],true);
                // Moving to the wait state straight after drawing means each level is drawn and
                // sent once, not on every frame.
                status = Status.leftWait;
                break;
            case Status.leftWait:
                break;
            case Status.right:
                // Same as the far case, with the key shifted by 12 into the near rows.
                btId = currentLevel + 1+12;
                List<float> nearData = (levelData[btId]) as List<float>;
                SetLevelItems(currentLevel + 1, (int)nearData[3], (int)nearData[2],false);
                status = Status.RightWait;
                break;
            case Status.RightWait:
                break;
            case Status.submit:
                break;
            case Status.End:
                break;
        }
    }
    
    private void OnDestroy()
    {
        // Pairs with the subscription in Start so that the shared MessageHandler stops calling
        // into this destroyed component.
        MessageHandler.Instance.OnMsg -= OnMsg;
    }
}
