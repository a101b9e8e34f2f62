/*
 * Collects tapped points for each named target and draws them as pooled point and line objects
 * under PointAndLine; a shape closes once MaxCreateTargetPos points exist. MessageHandler messages
 * drive it: ChangeImage sets the depth of targetPartenr, ChangeEye_CL moves to the last target's
 * End state, and NotSee_CL applies the result held by the current YanWeiSetResultAction. Each new
 * point's local position is also sent through BLManager when one was found at Start. Screenshots
 * go through CaptureAndSave callbacks that save a PNG and record its path for the Odd or Even
 * result, which SaveData hands to ReportYanWeiResult.
 */
using HealthEntities;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using PathologicalGames;

[RequireComponent(typeof(SpawnPool))]
public class YanWeiManager : UnitySingleton<YanWeiManager>, IReportSaveData
{
    public Transform PointAndLine;
    public CaptureAndSave SnapShot;
    public RawImage ScreenshotPreviewRawImage;
    public int OffsetX;
    public int OffsetY;
    /// <summary>
    /// Maps a controller name to its shape. An entry is created on the first tap for that name, and
    /// this class never removes one.
    /// </summary>
    protected Dictionary<string, YanWeiTargetPosition> YanWeiPositions = new Dictionary<string, YanWeiTargetPosition>();

    public string TargetPosPath = "YanWei/TargetPos";
	public string TargetLinePath = "YanWei/TargetLine";
	/// <summary>
	/// Limit on points per shape. Reaching it closes the shape, and further taps for that name are
	/// ignored.
	/// </summary>
	public int MaxCreateTargetPos = 8;
	/// <summary>
	/// State paths are built as prefix/lastTargetName/End; for example, target "Odd" gives
	/// "/YanWei/Game/Odd/End".
	/// </summary>
	public string ChangeStateNamePrefix = "/YanWei/Game";
	public int ScreenshotWidth = 300;
	public int ScreenshotHeight = 300;
    
	public string OddResult { get; private set; }
	public string OddScreenshotImagePath { get; private set; }
    
	public string EvenResult { get; private set; }
    public string EvenScreenshotImagePath { get; private set; }

    /// <summary>
    /// Holds the name of the most recent shape to close and stays null until one does. It selects
    /// both the End state and the screenshot file name.
    /// </summary>
    private string lastTargetName = null;
	private bool isScreenshot;	
	private YanWeiSetResultAction currentYanWeiSetResultAction;
	public SpawnPool pool;
	private BLManager bLManager;
	public Transform targetPartenr;
	private bool isListening;

	/// <summary>
	/// Depth step per image id; with depthStep 24, id 3 puts the targets at z 72.
	/// </summary>
	int depthStep = 24;
	public int temp = 50;
	// Use this for initialization
	void Start()
    {
		// BLManager is looked up on the object named "MainManager(Clone)". Without it, points are
		// still drawn but nothing is sent.
		if (GameObject.Find("MainManager(Clone)") != null&& GameObject.Find("MainManager(Clone)").GetComponent<BLManager>() != null)
		{
			 bLManager = GameObject.Find("MainManager(Clone)").GetComponent<BLManager>();
		}	
		// The handler is added here and removed in OnDestroy, so messages are handled for the
		// whole life of the object, whether or not it is enabled.
		MessageHandler.Instance.OnMsg += ChangeIamgeActive;
		pool = GetComponent<SpawnPool>();
		FindCaptureAndSave();
    }
	void ChangeIamgeActive(BluethParams p)
	{
		Debug.LogError("ChangeIamgeActive:" + p.Type);
		switch (p.Type)
		{
			case Command.ChangeEye_CL:
				// Before any shape has closed, lastTargetName is null and the path interpolates to
				// "/YanWei/Game//End".
				GameStateHelper.ChangeGameState($"{ChangeStateNamePrefix}/{lastTargetName}/End");
				break;
			case Command.NotSee_CL:
				SetYanWeiResult();
				break;
			case Command.ChangeImage:
				BluethParamsChangeImage changeImage = p as BluethParamsChangeImage;
				// With depthStep 24, ImageId 2 puts targetPartenr at z 48.
				float depth = changeImage.ImageId * depthStep;
				targetPartenr.localPosition = new Vector3(0, 0, depth);
				break;
			default:
				break;
		}
	

	}
	void Update()
	{
		// The A and D keys step temp up or down and reposition by the same rule. From the default
		// temp of 50, one press of A gives z = 51 × 24 = 1224.
		if (Input.GetKeyDown(KeyCode.A))
		{
			temp++;
			float depth = temp * depthStep;
			targetPartenr.localPosition = new Vector3(0, 0, depth);
		}
		if (Input.GetKeyDown(KeyCode.D))
		{
			temp--;
			float depth = temp * depthStep;
			targetPartenr.localPosition = new Vector3(0, 0, depth);
		}

	}

	private void OnDestroy()
	{
		MessageHandler.Instance.OnMsg -= ChangeIamgeActive;
		// Removal is keyed on SnapShot rather than isListening; in C#, removing a handler that was
		// never added does nothing.
		if (SnapShot != null)
        {
            CaptureAndSaveEventListener.onError -= OnError;
            CaptureAndSaveEventListener.onSuccess -= OnSuccess;
            CaptureAndSaveEventListener.onScreenShotInvoker -= OnScreenShot;
        }
    }

    public void AddTargetPosition(string targetName, Vector3 position)
    {
        YanWeiTargetPosition ywp = null;
        // The first tap for a name creates its shape.
        if (YanWeiPositions.ContainsKey(targetName))
		{
			ywp = YanWeiPositions[targetName];
		}
		else
		{
			ywp = new YanWeiTargetPosition();
			YanWeiPositions.Add(targetName, ywp);
        }

        // A full shape ignores further taps.
        if (!CanCreateTargetPos(ywp))
        {
            return;
        }
        ywp.AddTargetPosition(position);

        // Only the tap that adds the last point closes the shape; later taps return above.
        if (ywp.TargetPositions.Count == MaxCreateTargetPos)
        {
            ywp.End();
            // Recording the name, for example "Odd", lets the End state and the screenshot path
            // refer to this shape.
            lastTargetName = targetName;
        }
    }

    public void CreateTargetPos(Vector3 position, int index, ref List<Vector3> targetPos)
	{
        // D2 pads the index to two digits, so index 3 gives "TargetPos03".
        string name = string.Format("TargetPos{0:D2}", index);
		var targetTransform = PoolManagerHelper.SelfSpawn(pool, TargetPosPath, PointAndLine, name);
        if (targetTransform == null)
        {
            return;
        }
        
        targetTransform.gameObject.SetActive(true);
        // The point is detached, placed at the world position, then parented under PointAndLine
        // while keeping that world position. Its localPosition is therefore the point in
        // PointAndLine's space.
        targetTransform.parent = null;
        targetTransform.position = position;
        targetTransform.SetParent(PointAndLine);
        Vector3 local = targetTransform.GetComponent<RectTransform>().localPosition;
		// This local copy is what lines are drawn between and what gets sent.
		targetPos.Add(local);

		// Send Point
		byte[] buffer = new BluethParamsSyncPoint(local).GenerateBits();
		if(bLManager!=null)
		{
			bLManager.SendCommand(buffer);
		}
		
	}

	public void CreateTargetLine(Vector3 startPonit, Vector3 endPoint, int index, ref List<GameObject> lines)
	{
	}

	public void CreateTargetLine(Vector3 start, Vector3 end, int index, float lineLenght)
    {		
		string name = string.Format("TargetLine{0:D2}", index);
		var targetTransform = PoolManagerHelper.SelfSpawn(pool, TargetLinePath, PointAndLine, name);
		if (targetTransform == null)
		{
			return;
		}

		targetTransform.gameObject.SetActive(true);
		// The line sits at the midpoint of its ends and is rotated by AngleTo. It is then
		// stretched to lineLenght, and its local z is forced to 0.
		var center = Vector3.Lerp(start, end, 0.5f);
		targetTransform.localPosition = center;
		var angle = AngleTo(start, end);
		targetTransform.localRotation = Quaternion.Euler(0, 0, angle);

		RectTransform rt = targetTransform as RectTransform;
		if (rt != null)
		{
			rt.sizeDelta = new Vector2(lineLenght, rt.sizeDelta.y);
			rt.localPosition = new Vector3(rt.localPosition.x, rt.localPosition.y, 0);
		}
	}

    /// <summary>
    /// The Vector3 arguments convert to Vector2, dropping z. diff always points toward non-negative
    /// x, so the result stays within -90 to 90 and a line gets the same angle from either end. For
    /// example, (0,0)→(1,1) and (1,1)→(0,0) both give 45.
    /// </summary>
    float AngleTo(Vector2 pos, Vector2 target)
    {
        Vector2 diff = Vector2.zero;
        if (target.x > pos.x)
        {
            diff = target - pos;
        }
        else
        {
            diff = pos - target;
        }

        var sign = (target.y < pos.y) ? -1.0f : 1.0f;
        sign = (target.x > pos.x) ? sign : -sign;
        return Vector2.Angle(Vector2.right, diff) * sign;
    }

	public void CleanPointAndLine()
	{
		// Only pooled objects are despawned here; YanWeiPositions entries and their point counts
		// are left as they are.
		PoolManagerHelper.SelfDespawnAll(pool);	
	}

	public bool CanCreateTargetPos(YanWeiTargetPosition targetPosition)
	{
		// With the default limit of 8, a shape holding 7 points can take one more, and one holding
		// 8 refuses.
		return targetPosition.TargetPositions.Count >= MaxCreateTargetPos ? false : true;
	}

    public void ScreenshotPreview()
    {
        FindCaptureAndSave();
        if (SnapShot != null)
        {
            isScreenshot = true;
            // The capture rectangle starts at the screen centre minus OffsetX and OffsetY and
            // measures ScreenshotWidth by ScreenshotHeight. On a 1920×1080 screen with zero
            // offsets it starts at (960, 540) and spans 300×300.
            SnapShot.GetScreenShot(Screen.width/2 - OffsetX,Screen.height/2 - OffsetY,ScreenshotWidth, ScreenshotHeight);
        }
    }

    private void OnError(string error)
    {
        Debug.Log("YanWeiManager Screenshot Error : " + error);
        isScreenshot = false;
    }

    private void OnSuccess(string msg)
    {
        Debug.Log("YanWeiManager Screenshot Success : " + msg);
        isScreenshot = false;
    }

    /// <summary>
    /// The captured texture is saved as this eye's screenshot for the report; the capture then moves
    /// on to the last target's End state.
    /// </summary>
    private void OnScreenShot(Texture2D tex2D)
    {
        Debug.Log("截图");
        string dir = Application.persistentDataPath + "/Screenshots";
        // CreateDirectory does nothing when the folder already exists, so every capture can call
        // it.
        System.IO.Directory.CreateDirectory(dir);
        System.IO.File.WriteAllBytes(GetScreenshotImagePath(dir), tex2D.EncodeToPNG());
		GameStateHelper.ChangeGameState($"{ChangeStateNamePrefix}/{lastTargetName}/End");
    }

    /// <summary>
    /// Looks up the capture component when none is set, and adds the listeners a single time.
    /// </summary>
    private void FindCaptureAndSave()
    {
        // ScreenshotPreview calls this on every capture, and the flag stops the three handlers
        // from being added a second time.
        if (isListening)
        {
            return;
        }

        if (SnapShot == null) SnapShot = FindObjectOfType<CaptureAndSave>();
        if (SnapShot != null)
        {
            isListening = true;
            CaptureAndSaveEventListener.onError += OnError;
            CaptureAndSaveEventListener.onSuccess += OnSuccess;
            CaptureAndSaveEventListener.onScreenShotInvoker += OnScreenShot;
        }
    }

    private string GetScreenshotImagePath(string dir)
    {
        string path = string.Empty;

        if (UnitySingleton<PatientManager>.Instance == null || UnitySingleton<PatientManager>.Instance.CurrentPatient == null)
        {
            // With no current patient, the file is named only after lastTargetName and neither
            // result path is recorded.
            path = string.Format("{0}/{1}.png", dir, lastTargetName);
            return path;
        }

        Patient patient = UnitySingleton<PatientManager>.Instance.CurrentPatient;
        // The name joins the doctor OID, the patient OID, the target name and a file-time stamp
        // with underscores; the stamp keeps repeated captures of one target apart.
        path = string.Format("{0}/{1}_{2}_{3}_{4}.png", dir, patient.OwnerDoctor.OID, patient.OID, lastTargetName, DateTime.Now.ToFileTime());

        // Only the target names "Odd" and "Even" store their path for the report.
        if (lastTargetName == "Odd")
        {
            OddScreenshotImagePath = path;
        }
        else if (lastTargetName == "Even")
        {
            EvenScreenshotImagePath = path;
        }

        return path;
    }

    public void SetYanWeiResult(string type, string result)
    {
        // Types other than "Odd" and "Even" are ignored.
        if (type == "Odd")
        {
            OddResult = result;
        }
        else if (type == "Even")
        {
            EvenResult = result;
        }
    }

    public void BackMain()
    {
        Debug.Log("BackBtn");
        SceneManager.LoadScene("Splash");
    }

    public void SetYanWeiResult()
    {
        // Nothing happens until a YanWeiSetResultAction has entered its state and registered
        // itself.
        if (currentYanWeiSetResultAction == null)
        {
            return;
        }
        Debug.Log(currentYanWeiSetResultAction.Type + " : " + currentYanWeiSetResultAction.Result);
        SetYanWeiResult(currentYanWeiSetResultAction.Type, currentYanWeiSetResultAction.Result);
        // This follows the same two steps as a click on that action.
        currentYanWeiSetResultAction.EnterGameState();
    }

    public void SetYanWeiSetResultAction(YanWeiSetResultAction action)
    {
        if (action == null)
        {
            return;
        }
        currentYanWeiSetResultAction = action;
    }

    public void SaveData()
    {
        Debug.Log("YanWeiManager SaveData");
        // A result or path that was never set is passed as null.
        UnitySingleton<ReportYanWeiResult>.Instance.SaveData(OddResult, OddScreenshotImagePath, EvenResult, EvenScreenshotImagePath);
    }

    public bool CanMove(YanWeiDragController controller)
    {
        // A null controller, or one whose name has no points yet, cannot move.
        if (controller == null || !YanWeiPositions.ContainsKey(controller.ControllerName))
        {
            return false;
        }

        return YanWeiPositions[controller.ControllerName].CanMove;
    }
}
