/*
 * Keeps one shared Siaqodb handle in static fields. GetDB opens it lazily in a Database folder
 * under the data path, and it closes when the application quits. Backup copies the files of that
 * handle's folder next to the top-up file on the drive reported by TopUpManager.
 */
using System.IO;
using UnityEngine;
using Sqo;

/// <summary>
/// 本地数据库：Application.dataPath 下的 Database 文件夹里一个 Siaqodb，第一次用时打开，之后共用。
/// 程序退出（Application.quitting）时关闭；数据路径变了也会重新打开，下次 GetDB 时读回已存的数据。
/// </summary>
public class DatabaseFactory : UnitySingleton<DatabaseFactory>
{
    private const string DatabaseFolderName = "Database";

    private static Siaqodb siaqodb;
    private static string siaqodbPath;

    /// <summary>
    /// 数据库文件夹
    /// </summary>
    private static string DatabasePath
    {
        get
        {
            return Path.Combine(Application.dataPath, DatabaseFolderName);
        }
    }

    public static Siaqodb GetDB()
    {
        string path = DatabasePath;
        // Reopens when the data path differs from the one the open handle was made for, closing
        // the old handle first.
        if (siaqodb == null || siaqodbPath != path)
        {
            Close();
            Directory.CreateDirectory(path);
            siaqodb = new Siaqodb(path);
            siaqodbPath = path;
            // Removing before adding keeps a single quit handler, however often the database is
            // reopened.
            Application.quitting -= Close;
            Application.quitting += Close;
        }
        return siaqodb;
    }

    /// <summary>
    /// 关闭数据库，下次 GetDB 重新打开
    /// </summary>
    public static void Close()
    {
        if (siaqodb == null)
        {
            return;
        }
        siaqodb.Close();
        siaqodb = null;
        siaqodbPath = null;
    }

    /// <summary>
    /// 把数据库文件复制到充值盘 TopUp.data 所在的文件夹；没有这样的盘时什么也不做
    /// </summary>
    public void Backup()
    {
        TopUpManager topUpManager = UnitySingleton<TopUpManager>.Instance;
        if (topUpManager == null)
        {
            return;
        }
        string drive = topUpManager.GetBackupDrive();
        if (string.IsNullOrEmpty(drive))
        {
            return;
        }
        // Called so that siaqodbPath is set before its folder is listed.
        GetDB();
        string backupPath = Path.GetDirectoryName(drive + topUpManager.FilePath);
        foreach (string file in Directory.GetFiles(siaqodbPath))
        {
            // Overwrite is on, so an earlier backup is replaced file by file.
            File.Copy(file, Path.Combine(backupPath, Path.GetFileName(file)), true);
        }
        Debug.Log(string.Format("DatabaseFactory Backup:{0}", backupPath));
    }
}
