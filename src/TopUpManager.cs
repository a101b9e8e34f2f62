/*
 * Manages a usage balance fed from encrypted top-up files found on drives c: through z:. TopUp
 * finds the first drive file with a positive count and asks for confirmation. ConfirmTopUp then
 * writes the negated count back to that file, leaving it at zero, and credits a TopUpCount object
 * kept in the database from DatabaseFactory. UseTopUp spends from that object's Remain and logs a
 * negative record. Both paths refresh the two UI texts and back up the database. The cached
 * topUpCount field is shared by these methods and loaded lazily from the database.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One ledger entry. The same shape is written inside a drive file's TopUpRecords array and stored
/// as its own database object.
/// </summary>
[Serializable]
public class TopUpRecord
{
    public string OrderId;
    public string TopUpTime;
    public int TopUpCount;

    public TopUpRecord(string orderId, string topUpTime, int topUpCount)
    {
        OrderId = orderId;
        TopUpTime = topUpTime;
        TopUpCount = topUpCount;
    }
}

/// <summary>
/// The decrypted payload of a drive file: CurrentCount is the balance left on that drive, and
/// TopUpRecords is the history of changes to it.
/// </summary>
[Serializable]
public class TopUpData
{
    public int CurrentCount;
    public TopUpRecord[] TopUpRecords;

    public System.Collections.Generic.List<TopUpRecord> RecordsToList()
    {
        // A new list is returned in every case, so callers can add to it and must assign it back
        // as an array to keep the change.
        if (TopUpRecords == null || TopUpRecords.Length == 0)
        {
            return new System.Collections.Generic.List<TopUpRecord>();
        }
          
        return TopUpRecords.ToList();
    }
}

/// <summary>
/// AddUp is the total ever credited and Remain is the balance still spendable. Both are kept
/// together as one database object.
/// </summary>
[Serializable]
public class TopUpCount
{
    public int AddUp;
    public int Remain;
}

public class TopUpManager : UnitySingleton<TopUpManager>
{
    public string FilePath = "KinectChuangGuan/TopUp.data";
    /// <summary>
    /// Character codes 99 and 122 convert to 'c' and 'z', which bound the drive-letter loops below.
    /// </summary>
    public const int C_Drive = 99;
    public const int Z_Drive = 122;
    public const string PromptName = "TopUp";

    public Text ChargeTimes;
    public Text LeaveTimes;

    private TopUpCount topUpCount;

    void Start()
    {
        SetChargeAndLeaveTimes();
    }

    /// <summary>
    /// Returns -1 when a drive has no readable file, so callers can tell "no file" (-1) from "file
    /// with nothing left" (0).
    /// </summary>
    public int GetSurplus(string driveName)
    {
        TopUpData topUpData = ReadTopUp(driveName);
        if (topUpData == null)
        {
            return -1;
        }

        return topUpData.CurrentCount;
    }

    public TopUpData ReadTopUp(string driveName)
    {
        // FilePath is relative, so the drive name "d:\" gives "d:\KinectChuangGuan/TopUp.data".
        var pathUri = driveName + FilePath;
        if (File.Exists(pathUri))
        {
            StreamReader sr = new StreamReader(pathUri);
            var textD = sr.ReadToEnd();
            sr.Close();

            if (string.IsNullOrEmpty(textD))
            {
                return null;
            }

            // The file holds text produced by MD5Helper.MD5Encrypt. An empty decrypted result is
            // treated like a missing file.
            var encryptText = MD5Helper.MD5Decrypt(textD);
            if (string.IsNullOrEmpty(encryptText))
            {
                return null;
            }

            TopUpData topUpData = JsonUtility.FromJson<TopUpData>(encryptText);
            return topUpData;
        }

        return null;
    }

    public bool WriteTopUp(string driveName, int count)
    {
        bool bResult = false;

        TopUpData topUpData = ReadTopUp(driveName);
        if (topUpData == null)
        {
            topUpData = new TopUpData();
        }

        // count is signed. ConfirmTopUp passes the negated surplus, so a file holding 5 ends at 0
        // with a -5 record added.
        topUpData.CurrentCount += count;

        var records = topUpData.RecordsToList();
        var orderId = Guid.NewGuid().ToString();
        var topUpTime = System.DateTime.Now.ToString();
        TopUpRecord topUpRecord = new TopUpRecord(orderId, topUpTime, count);
        records.Add(topUpRecord);

        topUpData.TopUpRecords = records.ToArray();

        // The database record is stored only after the file write succeeds, so a failed file write
        // leaves the database untouched.
        if (WriteTopUpToFile(driveName, JsonUtility.ToJson(topUpData)))
        {
            bResult = true;
            WriteTopUpToDB(orderId, topUpTime, count);
        }

        return bResult;
    }

    public bool WriteTopUpToFile(string driveName, string text)
    {
        var pathUri = driveName + FilePath;
        string path = Path.GetDirectoryName(pathUri);

        bool bResult = false;
        try
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            Debug.Log(string.Format("WriteTopUpToFile File:{0}, Value:{1}", driveName, text));
            string encryptText = MD5Helper.MD5Encrypt(text);
            if (!String.IsNullOrEmpty(encryptText))
            {
                FileInfo fileInfo = new FileInfo(pathUri);
                if (fileInfo.Exists)
                {
                    // An existing file is made writable before it is overwritten and marked
                    // read-only again afterwards.
                    fileInfo.Attributes = System.IO.FileAttributes.Normal;
                }
                StreamWriter sw = new StreamWriter(pathUri);
                sw.Write(encryptText);
                sw.Close();
                bResult = true;

                if (fileInfo.Exists)
                {
                    fileInfo.Attributes = System.IO.FileAttributes.ReadOnly;
                }
            }

        }
        catch
        {
            // Any exception from creating the folder, encrypting or writing is reported as false
            // instead of propagating.
            bResult = false;
        }

        return bResult;
    }

    public void WriteTopUpToDB(string orderId, string topUpTime, int topUpCount)
    {
        var siaqodb = DatabaseFactory.GetDB();
        var record = new TopUpRecord(orderId, topUpTime, topUpCount);
        siaqodb.StoreObject(record);
    }

    /// <summary>
    /// On first use, loads the first TopUpCount from the database, or starts a zeroed one if none
    /// is stored. It then shows AddUp and Remain in whichever texts are assigned. The return value
    /// is always 0.
    /// </summary>
    public int SetChargeAndLeaveTimes()
    {
        if (topUpCount == null)
        {
            var siaqodb = DatabaseFactory.GetDB();
            var topUpCounts = from c in siaqodb.Cast<TopUpCount>()
                              select c;
            topUpCount = topUpCounts.FirstOrDefault();
        }
        
        if (topUpCount == null)
        {
            topUpCount = new TopUpCount();
        }

        if(ChargeTimes != null)
        {
            ChargeTimes.text = topUpCount.AddUp.ToString();
        }

        if(LeaveTimes != null)
        {
            LeaveTimes.text = topUpCount.Remain.ToString();
        }

        return 0;
    }

    /// <summary>
    /// Only the first drive with a positive count is offered. ConfirmTopUp, the dialog's accept
    /// action, rescans the drives itself.
    /// </summary>
    public void TopUp()
    {
        for (int i = C_Drive; i <= Z_Drive; i++)
        {
            var f = Convert.ToChar(i);
            var driveName = string.Format("{0}:\\", f);
            var surplus = UnitySingleton<TopUpManager>.Instance.GetSurplus(driveName);
            if (surplus > 0)
            {
                var promptTxt = string.Format("{0}盘中含有{1}次，是否充值？", driveName, surplus);
                Debug.Log(promptTxt);
                UnitySingleton<ConfirmDlgManager>.Instance.Confirm(promptTxt, ConfirmTopUp, null);
                return;
            }
        }
    }

    public void SaveTopUpCount(int surplus)
    {
        var siaqodb = DatabaseFactory.GetDB();
       
        if (topUpCount == null)
        {
            var topUpCounts = from c in siaqodb.Cast<TopUpCount>() select c;
            topUpCount = topUpCounts.FirstOrDefault();
        }

        if (topUpCount == null)
        {
            topUpCount = new TopUpCount();
        }

        // Credits both totals, so AddUp 10 / Remain 3 plus 5 becomes 15 / 8. The object is then
        // stored, the texts refreshed and the database backed up.
        topUpCount.AddUp += surplus;
        topUpCount.Remain += surplus;
        siaqodb.StoreObject(topUpCount);

        SetChargeAndLeaveTimes();
        UnitySingleton<DatabaseFactory>.Instance.Backup();
    }

    public bool UseTopUp(int count)
    {
        if(count <= 0)
        {
            return false;
        }

        // Spending needs topUpCount already loaded, as Start does through SetChargeAndLeaveTimes,
        // and a Remain at least equal to count. Otherwise nothing changes.
        if(topUpCount == null || topUpCount.Remain < count)
        {
            return false;
        }

        topUpCount.Remain -= count;
        var siaqodb = DatabaseFactory.GetDB();
        siaqodb.StoreObject(topUpCount);
        SetChargeAndLeaveTimes();

        var orderId = Guid.NewGuid().ToString();
        var topUpTime = System.DateTime.Now.ToString();
        // Usage is logged as a negative-count record, the same sign convention as the records that
        // drain a drive file.
        WriteTopUpToDB(orderId, topUpTime, -count);

        UnitySingleton<PromptManager>.Instance.SurplusPrompt(PromptName, topUpCount.Remain);
        UnitySingleton<DatabaseFactory>.Instance.Backup();
        return true;
    }

    /// <summary>
    /// Returns the first drive from c: to z: whose file reads successfully, even one with a zero
    /// count, or null if there is none.
    /// </summary>
    public string GetBackupDrive()
    {
        for (int i = C_Drive; i <= Z_Drive; i++)
        {
            var f = Convert.ToChar(i);
            var driveName = string.Format("{0}:\\", f);
            var surplus = UnitySingleton<TopUpManager>.Instance.GetSurplus(driveName);
            if (surplus >= 0)
            {
                return driveName;
            }
        }

        return null;
    }

    public void ConfirmTopUp()
    {
        for (int i = C_Drive; i <= Z_Drive; i++)
        {
            var f = Convert.ToChar(i);
            var driveName = string.Format("{0}:\\", f);
            var surplus = UnitySingleton<TopUpManager>.Instance.GetSurplus(driveName);
            if (surplus > 0)
            {
                Debug.Log(string.Format("TopUp Drive:{0}, Surplus:{1}", driveName, surplus));
                // The drive file is zeroed before the database is credited. If that write fails,
                // nothing is credited.
                if (WriteTopUp(driveName, -surplus))
                {
                    SaveTopUpCount(surplus);
                    UnitySingleton<PromptManager>.Instance.Prompt("充值成功");
                }
        
                return;
            }
        }
    }

    public void SurplusPrompt()
    {
        if (topUpCount == null)
        {
            return;
        }

        UnitySingleton<PromptManager>.Instance.SurplusPrompt(PromptName, topUpCount.Remain);
    }
}
