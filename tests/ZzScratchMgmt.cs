using System.Linq;
using HealthEntities;
using StandIn;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ZzScratchMgmt : EngineTest
{
    readonly ITestOutputHelper o; public ZzScratchMgmt(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Smoke()
    {
        Load("App");
        GameStateHelper.ChangeGameState("/App/Patient/Edit"); Engine.Step();
        foreach (var n in new[] { "甲", "乙", "丙" })
        {
            Engine.Type("/App/Patient/Edit/Name", n);
            Engine.Click("/App/Patient/Edit/SaveButton");
            GameStateHelper.ChangeGameState("/App/Patient/Edit"); Engine.Step();
        }
        GameStateHelper.ChangeGameState("/App/Patient/Main"); Engine.Step();
        o.WriteLine(string.Join("\n", Engine.Dump().Split('\n').Where(l => l.Contains("Table") || l.Contains("Confirm") || l.Contains("Operation"))));
        var rows = Engine.FindPath("/App/Patient/Main/Table");
        o.WriteLine("rows " + rows.transform.childCount);
        var first = rows.transform.GetChild(0);
        Engine.Click(first.Find("JianChaButton").gameObject);
        Engine.Click(first.Find("DeleteButton").gameObject);
        o.WriteLine(Engine.FindPath("/App/ConfirmPanel/Text").GetComponent<UnityEngine.UI.Text>().text);
        Engine.Click("/App/ConfirmPanel/OkButton");
        o.WriteLine("after delete:\n" + string.Join("\n", Engine.Dump().Split('\n').Where(l => l.Contains("Table"))));
        o.WriteLine("patients " + DatabaseFactory.GetDB().Count<Patient>());
    }
}
