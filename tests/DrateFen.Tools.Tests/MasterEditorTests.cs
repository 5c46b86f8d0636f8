using System.IO;
using Xunit;

namespace DrateFen.Tools.Tests
{
    public class MasterEditorTests
    {
        [Fact]
        public void UnitMasterSavesAndReloadsRowsColumnsAndUnitData()
        {
            string project = Host.NewProject();
            string output = Host.Editor(project,
                "menu DrateFen/MasterEditor/Unit",
                "click 1 1", "click 1 1", "click 1 2", "click 1 2",
                "set 1 6 Hp", "set 1 8 Mp",
                "click 1 9",            // Mp カラムを削除
                "set 1 12 100",         // 1行目の Hp
                "click 1 13",           // 1行目を編集
                "set UnitData 1 7", "set UnitData 7 Unit/spider.mos", "set UnitData 9 1.5",
                "click UnitData 11",    // 編集データを保存する
                "click 1 3");           // UnitMasterを保存
            Assert.DoesNotContain("Exception", output);
            string json = File.ReadAllText(Path.Combine(project, "Master", "UnitMaster.json"));
            Assert.Contains("\"unit_id\":7", json.Replace(" ", ""));
            Assert.Contains("Unit/spider.mos", json);
            Assert.DoesNotContain("Mp", json);

            string reopened = Host.Editor(project, "menu DrateFen/MasterEditor/Unit", "click 1 13");
            Assert.Contains("6:<Hp>", reopened);
            Assert.Contains("<7>", reopened);
            Assert.Contains("<100>", reopened);
            Assert.Contains("Script=<Unit/spider.mos>", reopened);
            Assert.Contains("Size=<1.5>", reopened);
        }
    }
}
