/*
 * Stores YanWeiResult records, each holding an odd and an even result string with a screenshot
 * path for each, and shows one of them through three toggles and two raw images. The odd values
 * drive the right side and the even values drive the left side. Start registers the component with
 * ReportManager, and SaveData writes all four values for the current patient and report date. Each
 * Print overload clears the display with Reset, fetches a record (the patient's last one, or the
 * one whose LastUpdate equals the given date) and hands it to SetResult.
 */
using System.Collections;
using Sqo;
using HealthEntities;
using System;
using UnityEngine;
using System.Linq;
using System.Linq.Expressions;
using System.IO;

public class ReportYanWeiResult : UnitySingleton<ReportYanWeiResult>,ReportGameResult
{
    public UnityEngine.UI.Toggle NoYiZhi;
    public UnityEngine.UI.Toggle RightEyeYiZhi;
    public UnityEngine.UI.Toggle LeftEyeYiZhi;
    public UnityEngine.UI.RawImage RightRawImage;
    public UnityEngine.UI.RawImage LeftRawImage;
	/// <summary>
	/// Placeholder that Reset puts on both images before a record is shown.
	/// </summary>
	public Texture2D LoadingTexture;
    void Start(){
        ReportManager.Instance.RegisterGameResult(this);
    }
    public YanWeiResult GetData(Patient patient)
    {
        if (patient == null)
            return null;
        DateTime currentDate =ReportManager.Instance.GetCurrentDate();
        Siaqodb siaqodb = DatabaseFactory.GetDB();
        YanWeiResult data = siaqodb.Cast<YanWeiResult> ().Where(r => r.OwnerPatient==patient).LastOrDefault();
        if (data == null) {
            data = new YanWeiResult ();
            data.OwnerPatient = patient;
            data.LastUpdate = currentDate;
        }
        return data;
    }
    public YanWeiResult GetData(Patient patient,DateTime dateTime)
    {
        if (patient == null)
            return null;
        Siaqodb siaqodb = DatabaseFactory.GetDB();
        // LastUpdate must match dateTime exactly; a miss yields a new unsaved record carrying this
        // date.
        YanWeiResult data = siaqodb.Cast<YanWeiResult> ().Where (r => r.OwnerPatient == patient && r.LastUpdate==dateTime ).FirstOrDefault ();
        if(data==null)
        {
			data = new YanWeiResult();
            data.OwnerPatient = patient;
            data.LastUpdate =dateTime;
        }
        return data;
    }
    public void SaveData(string oddResult,string oddScreenshotImagePath,string evenResult,string evenScreenshotImagePath){
        // Null only without a current patient. All four fields are overwritten, so passing an
        // empty string clears an earlier value.
        YanWeiResult data=GetData(PatientManager.Instance.CurrentPatient,ReportManager.Instance.GetCurrentDate());
        if(data==null)
            return;
        data.OddResult=oddResult;
        data.OddScreenshotImagePath=oddScreenshotImagePath;
        data.EvenResult=evenResult;
        data.EvenScreenshotImagePath=evenScreenshotImagePath;
        DatabaseFactory.GetDB().StoreObject(data);
    }
    public void Reset(){
        if (this.NoYiZhi != null)
            this.NoYiZhi.isOn = false;
        if (RightEyeYiZhi)
            RightEyeYiZhi.isOn = false;
        if (LeftEyeYiZhi)
            LeftEyeYiZhi.isOn =false;
		if (this.RightRawImage != null)
			this.RightRawImage.texture = this.LoadingTexture;
		if (this.LeftRawImage != null)
			this.LeftRawImage.texture = this.LoadingTexture;
    }
    public void Print(Patient patient)
    {
        // Reset must come first because SetResult only switches toggles on, so toggles left on by
        // a previously printed record would otherwise stay on.
        Reset ();
        YanWeiResult result = GetData (patient);
        SetResult (result);
    }
    private void SetResult(YanWeiResult result) {
        if (result == null)
            return;
        // A screenshot is loaded only when its result string is empty and its path is set;
        // otherwise the image is emptied rather than kept on LoadingTexture. Example: OddResult ""
        // with path "a.png" loads a.png into RightRawImage.
        if (string.IsNullOrEmpty(result.OddResult)&&!string.IsNullOrEmpty(result.OddScreenshotImagePath)) {
            StartCoroutine(LoadRightImage(result.OddScreenshotImagePath));
        } else {
            if(RightRawImage!=null)
                RightRawImage.texture=null;
        }
        if (string.IsNullOrEmpty(result.EvenResult) && !string.IsNullOrEmpty(result.EvenScreenshotImagePath))
        {
            StartCoroutine(LoadLeftImage(result.EvenScreenshotImagePath));
        }
        else
        {
            if (LeftRawImage != null)
                LeftRawImage.texture = null;
        }
        // Example: OddResult "x" with EvenResult "" turns on RightEyeYiZhi only; NoYiZhi comes on
        // only when both strings are empty.
        if(string.IsNullOrEmpty(result.OddResult) && string.IsNullOrEmpty(result.EvenResult)&& this.NoYiZhi != null)
            this.NoYiZhi.isOn = true;
        if (!string.IsNullOrEmpty(result.OddResult) && RightEyeYiZhi) {
            RightEyeYiZhi.isOn = true;
        }
        if (!string.IsNullOrEmpty(result.EvenResult) && LeftEyeYiZhi) {
            LeftEyeYiZhi.isOn =true;
        }
    }
    /// <summary>
    /// Unity runs a coroutine up to its first yield inside StartCoroutine, and this one does all
    /// its work before any yield, so the texture loads and Render is called during SetResult. A
    /// missing image component or file is only logged.
    /// </summary>
    IEnumerator LoadRightImage(string imagePath){
        if(RightRawImage==null||!File.Exists(imagePath)){
            Debug.Log("ReportYanWeiResult LoadRightImage file not exist:"+imagePath);
            yield break;
        }
        RightRawImage.texture=AssetHelper.LoadTextureFromFile(imagePath);
        ReportPrintManager.Instance.Render();
    }
    IEnumerator LoadLeftImage(string imagePath){
        if(LeftRawImage==null||!File.Exists(imagePath)){
            Debug.Log("ReportYanWeiResult LoadLeftImage file not exist:"+imagePath);
            yield break;
        }
        LeftRawImage.texture=AssetHelper.LoadTextureFromFile(imagePath);
        ReportPrintManager.Instance.Render();
    }

    public void Print (Patient patient, DateTime shortDate)
    {
        Reset ();
        YanWeiResult result=GetData(patient,shortDate);
        SetResult (result);
    }
}
