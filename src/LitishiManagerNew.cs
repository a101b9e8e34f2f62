/*
 * Runs a nine-target depth test between a server and a client. Each round shows sixteen pictures,
 * nine of which carry a depth index 0–8, and the patient is asked to pick the nine farthest or
 * nearest. The server's Update picks a seed, lays out the round with SetLevel and sends only that
 * seed, so the client rebuilds the identical layout from the same seeded draws. Client taps are
 * mirrored onto the server's items through SyncPoint, the server grades them in GetCurrentResult,
 * and it sends the result back with SyncRotate for display. Confirming the far result with OK
 * moves the server to the near round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class LitishiManagerNew : MonoBehaviour
{
    public BLManager bLManager;
    public Transform leftEyeContent;
    public Transform rightEyeContent;
    public Text[] title;
    public GameObject itemPrefab;
    public List<Sprite> sprites = new List<Sprite>();
    public bool isServer = true;
    public GameObject submitPanel;

    /// <summary>
    /// Nine rows indexed by depth 0–8, each {width passed to the item, result value}. Row 0 has the
    /// widest band and largest value, row 8 the narrowest and smallest.
    /// </summary>
    List<List<float>> levelData=new List<List<float>>();
    //多列表
    List<ItemData> currentLevelData=new List<ItemData>();
    /// <summary>
    /// Describes one of the sixteen positions: the sprite it shows, whether it is a depth target,
    /// and its index into levelData.
    /// </summary>
    private class ItemData {
        public int level;//-1下面是正常图，>=0下面随机出现的立体影像
        public int spriteId;
        public bool is3D;
    }
    #region statue
    enum Status
    {
        Idle,
        far,
        farWait,
        near,
        nearWait,
        End,
    }
    /// <summary>
    /// Stays Idle until WaitClientLoad runs. In far or near, the next Update draws one round; the
    /// wait states hold until OK or Next arrives.
    /// </summary>
    Status status;
    #endregion

    #region result
    int resultFar;//左眼测试结果
    int resultClose;
    #endregion
    // Start is called before the first frame update
    void Start()
    {
        bLManager = GameObject.Find("MainManager(Clone)").GetComponent<BLManager>();
        MessageHandler.Instance.OnMsg += OnMsg;
        //建立级别与难易程度的函数关系，写在函数中。
        levelData.Add(new List<float>() { 55, 800 }) ;
        levelData.Add(new List<float>() { 41, 600 });
        levelData.Add(new List<float>() { 27, 400 });
        levelData.Add(new List<float>() { 14, 200 });
        levelData.Add(new List<float>() { 7, 100 });
        levelData.Add(new List<float>() { 6, 80 });
        levelData.Add(new List<float>() { 4, 60 });
        levelData.Add(new List<float>() { 3, 40 });
        levelData.Add(new List<float>() { 1, 20 });



        status = Status.Idle;
        if (isServer)
        {
            StartCoroutine(WaitClientLoad());
        }
    }

    IEnumerator WaitClientLoad()
    {
        // Update draws nothing while status is Idle, so this delay is what starts the far round.
        yield return new WaitForSeconds(2f);
        status = Status.far;
    }
    private void OnMsg(BluethParams p)
    {
        Debug.Log("接受到的消息Type：" + p.Type);
        switch (p.Type)
        {
            
            case Command.SetLitiImage:
                if (!isServer)
                {
                    BluethParamsLiTiImage bl = p as BluethParamsLiTiImage;
                    // The server puts the seed in the first constructor slot of the message, and
                    // the client reads it back here from LitiId.
                    int seed = bl.LitiId;
                    SetLevel(seed,bl.IsFar);                   
                }
                break;
            case Command.SyncPoint:
                if (isServer)
                {
                    BluethParamsSyncPoint bl = p as BluethParamsSyncPoint;
                    //1.收到数据发来后设置选择状态
                    leftEyeContent.GetChild((int)bl.Point.z).GetComponent<LitiItemNew>().IsSelected = bl.Point.y == 1;
                }
                break;
            case Command.OK:
                 // OK comes from the client's OnOKBtnClick. The server closes its own panel and
                 // answers with Next, which also closes the client's panel.
                 if(isServer){
                    submitPanel.SetActive(false);
                    BluethParamsNext bl = new BluethParamsNext();
                    bLManager.SendCommand(bl.GenerateBits(),()=> {
                        // Only a confirmed far result advances the state; in any other state this
                        // callback leaves status as it is.
                        if (status == Status.farWait)
                        {
                            status = Status.near;
                        }
                        else
                        {
                        }
                    });
                }
                 else
                {
                    submitPanel.SetActive(false);
                }
                break;
            // Next means different things on each side: on the server it is the client's request
            // to grade, and on the client it is the signal to close the result panel.
            case Command.Next:
                if (isServer)
                {
                    bool issFar = status == Status.farWait;
                    // Grading happens on the server because only its items carry the mirrored
                    // selections. Whether status is still farWait decides whether this is the far
                    // or near result.
                    var res = GetCurrentResult();
                    if (issFar)
                    {
                        resultFar = res;
                    }
                    else
                    {
                        resultClose = res;
                    }
                    var result = issFar ? resultFar : resultClose;
                    // Packs (1 for far else 0, result, 0) for the client's SyncRotate handler.
                    BluethParamsSyncRotate bls = new BluethParamsSyncRotate(new Vector3(issFar ? 1 : 0, result, 0));
                    bLManager.SendCommand(bls.GenerateBits(), () => { });
                }
                else {
                    submitPanel.SetActive(false);
                }
                break;
           case Command.SyncRotate:
                if(!isServer){
                    BluethParamsSyncRotate bls = p as BluethParamsSyncRotate;
                    // Builds the same text as OnSubmitClick: the far or near label, the value and
                    // a trailing double-quote mark.
                    var issFar = bls.Rotate.x == 1;
                    var result = (int)bls.Rotate.y;
                    var resultText = issFar ? "远立体视：" : "近立体视:";
                    resultText = resultText + result + "\"";
                    ShowSubmitPanel(resultText);
                }
                break;
        }
    }
    //基准数
    void SetLevel(int seed,bool isFar)
    {
        //基础效果，16个物体，9立体影像
        //获取16个位置用于显示图片。
        List<int> randList= CountNoRepeatNumber(seed, 20, 16);
        List<int> randListInt = CountNoRepeatNumber(seed, 16, 9);
        List<int> randLevel = CountNoRepeatNumber(seed, 9, 9);

        currentLevelData = new List<ItemData>();
        // Counts the targets assigned so far: the k-th target position in display order gets
        // randLevel[k]. Example: if positions 2 and 5 are the first two targets, position 2 gets
        // randLevel[0] and position 5 gets randLevel[1].
        var level = 0;
        for (int i=0;i<16;i++) {
            var ite = new ItemData();//创建数据
            ite.is3D = randListInt.Contains(i);
            ite.spriteId = randList[i];
            ite.level = ite.is3D ? randLevel[level] : -1;
            if (ite.is3D)
            {
                level++;
            }
            currentLevelData.Add(ite);
        }
        // The client fills both eye panels. The server fills only the left one, which its
        // SyncPoint handler indexes into.
        if (!isServer)
        {
            CreateItemInContent(currentLevelData, leftEyeContent, isFar);
            CreateItemInContent(currentLevelData, rightEyeContent, isFar);
        }
        else
        {
            CreateItemInContent(currentLevelData,leftEyeContent, isFar);
        }
           
        if (isServer)
        {
            // Only the seed and the eye travel; the level and image slots carry 0, and the client
            // recomputes everything else.
            BluethParamsLiTiImage bl = new BluethParamsLiTiImage(seed, 0, 0, isFar);
            bLManager.SendCommand(bl.GenerateBits(),()=> {
                Debug.Log("set level from server");
            });
        }
        return;
    }
    /// <summary>
    /// Sets the round's titles, clears parent and adds one item per entry in itemData order, so
    /// each item's child index equals its position in currentLevelData.
    /// </summary>
    void CreateItemInContent(List<ItemData> itemData,Transform parent,bool isFar) {
        if (isFar)
        {
            foreach (Text titleText in title)
            {
                titleText.text = "请找出离您最远的9个物体";
            }
        }
        else
        {
            foreach (Text titleText in title)
            {
                titleText.text = "请找出离您最近的9个物体";
            }
        }

        DestoryAllChildTransform(parent);
        int ind = 0;//生成索引。
        Debug.Log("createItem");
        foreach (var item in itemData) {
            GameObject go = Instantiate(itemPrefab, parent);
            // A plain picture gets width 0. The callback captures item, so the level it sends is that
            // item's own depth index.
            go.GetComponent<LitiItemNew>().Ini(sprites[item.spriteId], item.level, ind, isFar, item.level>=0? levelData[item.level][0]:0,item.is3D,isServer, (lv,itemId,selected)=> {
                // Only client items report taps; the item's child index travels in z so the server
                // can find its own copy.
                if (!isServer)
                {
                    Debug.Log("createItem ind" + ind);
                    BluethParamsSyncPoint bl = new BluethParamsSyncPoint(new Vector3(item.level,selected?1:0,itemId));
                    bLManager.SendCommand(bl.GenerateBits(), null);
                }
            });
            ind++;
        }
    }

    //Destroy all children
    void DestoryAllChildTransform(Transform tr)
    {
        // Each child is detached before Destroy because Destroy is deferred to the end of the
        // frame. Detaching keeps childCount falling so the loop ends, and it leaves only the new
        // items for the server's GetChild lookups.
        List<Transform> childrenPool = new List<Transform>();
        while (tr.transform.childCount > 0)
        {
            Transform child = tr.transform.GetChild(0);
            childrenPool.Add(child);
            child.SetParent(null);
        }
        foreach (Transform child in childrenPool)
        {
            Destroy(child.gameObject);
        }
    }
    //设置不重复多个随机数
    List<int> CountNoRepeatNumber(int seed, int max, int len)
    {
        //计算多个不重复的随机数
        //基数种子化后时间禁锢方式保证不会过程随机，最后可以在不打乱的情况下来次序。
        if (len > max)
        {
            // More distinct values than 0..max-1 can supply is impossible, so this returns null.
            // SetLevel's calls all keep len at or below max.
            Debug.LogError("Number Repeat error");
            return null; }
        var numbers = new List<int>();
        // InitState resets Unity's shared generator, so the draws below depend only on the seed,
        // and later Random calls continue from this seeded state.
        Random.InitState(seed);
        // Draws values in 0..max-1 and keeps only new ones. When len equals max, as in the 9-of-9
        // call, the result is a shuffle of every value.
        while (numbers.Count < len)
        {
            var number = Random.Range(0, max);
            if (!numbers.Contains(number))
            {
                numbers.Add(number);
            }
        }
        return numbers;
    }
    int MakeRandSeed() {
        // Int Range excludes the upper bound, so seeds run from 1 to 299.
        return Random.Range(1,300);
    }
    public void BackToMainScene()
    {
        BluethParamsOpenScene bs = new BluethParamsOpenScene(0);
        // The scene load runs only when SendCommand invokes this callback after sending
        // OpenScene(0).
        bLManager.SendCommand(bs.GenerateBits(), () => { SceneManager.LoadScene("Splash", LoadSceneMode.Single); });
    }
    public void OnSubmitClick()
    {
        // On the server, the result is graded, shown locally and sent to the client. On the
        // client, the button only asks the server, through Next, to grade and reply.
        if (isServer)
        {
            //计算本次结果并通知客户端
            bool isnFar = status == Status.farWait;
            var res = GetCurrentResult();
            if (isnFar)
            {
                resultFar = res;
            }
            else
            {
                resultClose = res;
            }
            var result = isnFar ? resultFar : resultClose;
            var resultText = isnFar ? "远立体视：" : "近立体视:";
            resultText = resultText + result+"\"";
            ShowSubmitPanel(resultText);

            BluethParamsSyncRotate bls = new BluethParamsSyncRotate(new Vector3(isnFar ? 1 : 0, result, 0));
            bLManager.SendCommand(bls.GenerateBits(), () => { });
        }
        else {
            BluethParamsNext bs = new BluethParamsNext();
            bLManager.SendCommand(bs.GenerateBits(), () => { });
        }
    }
    public void OnOKBtnClick() {

        // The panel closes here at once. The client's panel closes when it receives Next, which
        // the server sends either directly or in reply to OK.
        submitPanel.SetActive(false);
        if (isServer)
        {
            BluethParamsNext bl = new BluethParamsNext();
            bLManager.SendCommand(bl.GenerateBits(), () => {
                if (status == Status.farWait)
                {
                    //重新生成一组数据
                    status = Status.near;
                }
                else
                {
                }
            });
        }
        else {
            //client发送消息给服务器。
            BluethParamsOK bl = new BluethParamsOK();
            bLManager.SendCommand(bl.GenerateBits(),null);
        }
    }

    public void ShowSubmitPanel(string str)
    {
        Debug.Log(str);
        // Text is set only when the panel opens, so a second call while it is already showing
        // keeps the old text.
        if (!submitPanel.activeSelf)
        {
            submitPanel.SetActive(true);
            submitPanel.transform.GetChild(0).GetComponent<Text >().text = str;
        }
    }
    //多个判断
    int GetCurrentResult()
    {
        // Walks depth indices 0–8 in order and stops at the first one that is missing or
        // unselected, returning that row's value. Example: depths 0–3 selected and 4 not gives
        // levelData[4][1] = 100; all nine selected gives levelData[8][1] = 20.
        bool allSelected = false;
        for (int a = 0; a < 9; a++) {
            LitiItemNew tar = FindItemByLevel(a); 
            //如果设置的选项是选中且等于a下一级需要用的视力结果
            if (tar==null || !tar.IsSelected)
            {
                return (int)levelData[a][1];
            }
            if (a == 8) {
                allSelected = true;
            }
        }
        if (allSelected)
        {
            return (int)levelData[8][1];
        }
        

        //没有选到：
        return 0;
    }
    //查找物体。
    LitiItemNew FindItemByLevel(int level) {
        // Searches every active LitiItemNew in the scene and returns the first one with that depth
        // index; plain pictures carry -1 and never match.
        LitiItemNew[] items = FindObjectsOfType<LitiItemNew>();
        foreach (LitiItemNew item in items) {
            if (item.level == level) {
                return item;
            }
        }
        return null;
    }
    
    // Update is called once per frame
    void Update()
    {
        if (!isServer) { return; }
        switch (status)
        {
            case Status.far:
                //生成随机带状组合
                //获取当前等级的难度。
                var rand = MakeRandSeed();
                SetLevel(rand, true);
                status = Status.farWait;
                break;
            case Status.farWait:
                break;
            case Status.near:
                rand = MakeRandSeed();
                SetLevel(rand, false);
                status = Status.nearWait;
                break;
            case Status.nearWait:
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
