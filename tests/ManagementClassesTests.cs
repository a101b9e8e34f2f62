using System.Linq;
using HealthEntities;
using Sqo;
using StandIn;
using Xunit;

/// <summary>
/// The project's own management classes: the database through DatabaseFactory, Tools' dates and
/// sex codes, and the TopUp.data cipher.
/// </summary>
public class ManagementClassesTests : EngineTest
{
    [Fact]
    public void DatabaseUpdatesKeepsOrderAndSurvivesARestart()
    {
        var db = DatabaseFactory.GetDB();
        var patient = new Patient { Name = "张三" };
        db.StoreObject(patient);
        patient.Name = "李四";
        db.StoreObject(patient);
        Assert.Equal(1, db.Count<Patient>());
        Assert.Same(patient, db.Cast<Patient>().Where(p => p.Name == "李四").FirstOrDefault());

        foreach (var operation in new[] { "训练", "检查", "训练" })
        {
            PatientOperationDetailsManager.AddOperationDetail(patient, operation);
        }
        var details = db.Cast<PatientOperationDetails>().Where(o => o.OwnerPatient == patient);
        Assert.Equal(new[] { "训练", "检查", "训练" }, details.Select(o => o.Operation).ToArray());

        Engine.Reset();
        var reopened = DatabaseFactory.GetDB();
        Assert.NotSame(db, reopened);
        var stored = reopened.Cast<Patient>().Where(p => p.Name == "李四").FirstOrDefault();
        Assert.NotNull(stored);
        Assert.Equal(3, reopened.Cast<PatientOperationDetails>().Where(o => o.OwnerPatient == stored).Count());
        Assert.Equal("检查", reopened.Cast<PatientOperationDetails>().Skip(1).Take(1).FirstOrDefault().Operation);
    }

    [Fact]
    public void ToolsComparesDatesAndMapsSexCodes()
    {
        Assert.Equal("2024-03-05", Tools.DateChange("2024年3月5日"));
        Assert.Equal("1990-01-31", Tools.DateChange("1990-01-31T00:00:00.000Z"));
        Assert.True(Tools.DateCompare("2024-03-05", "2024-03-05"));
        Assert.True(Tools.DateCompare("2024-02-29", "2024-03-01"));
        Assert.False(Tools.DateCompare("2024-03-06", "2024-03-05"));
        Assert.False(Tools.DateCompare("", "2024-03-05"));

        Assert.Equal("1", Tools.GetSexIntStr("男"));
        Assert.Equal("2", Tools.GetSexIntStr("女"));
        Assert.Equal("女", Tools.GetSexStr(Tools.GetSexIntStr("女")));
        Assert.Equal(string.Empty, Tools.GetSexStr("7"));
        Assert.False(Tools.Rule.JudgeSex("未知"));
    }

    [Fact]
    public void TopUpCipherRoundTripsAndRejectsWhatItCannotRead()
    {
        var json = "{\"CurrentCount\":5,\"TopUpRecords\":[{\"OrderId\":\"a\",\"TopUpTime\":\"今天\",\"TopUpCount\":5}]}";
        var cipher = MD5Helper.MD5Encrypt(json);
        Assert.DoesNotContain("CurrentCount", cipher);
        Assert.Equal(json, MD5Helper.MD5Decrypt(cipher));

        Assert.Null(MD5Helper.MD5Decrypt("not a topup file"));
        Assert.Null(MD5Helper.MD5Decrypt(cipher.Substring(0, cipher.Length - 2)));
    }
}
