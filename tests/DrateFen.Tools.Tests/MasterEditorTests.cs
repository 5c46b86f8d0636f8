using System.IO;
using System.Text.Json;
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
                "click 1 2", "click 1 2",
                "click 1 9",            // Column1 を削除（Hp と Column2 が残る）
                "click 1 2",            // 足したカラムは Column2 と名前が重ならない
                "set 1 17 a\"b\\c", "set 1 18 x",
                "click 1 19",           // 1行目を編集
                "set UnitData 1 7", "set UnitData 7 Unit\\spider.mos", "set UnitData 9 1.5",
                "click UnitData 11",    // 編集データを保存する
                "click 1 3");           // UnitMasterを保存
            Assert.DoesNotContain("Exception", output);
            string json = File.ReadAllText(Path.Combine(project, "Master", "UnitMaster.json"));
            JsonDocument.Parse(json).Dispose();
            Assert.Contains("\"unit_id\":7", json.Replace(" ", ""));
            Assert.Contains("Unit\\\\spider.mos", json);
            Assert.DoesNotContain("Mp", json);

            string reopened = Host.Editor(project, "menu DrateFen/MasterEditor/Unit", "click 1 19");
            Assert.Contains("6:<Hp>  7:[x]  8:<Column3>  9:[x]  10:<Column2>", reopened);
            Assert.Contains("14:<7>  15:<>  16:<100>  17:<x>  18:<a\"b\\c>", reopened);
            Assert.Contains("Script=<Unit\\spider.mos>", reopened);
            Assert.Contains("Size=<1.5>", reopened);
        }
    
        /// <summary>
        /// 行とカラムを足し、値を入れて保存し、開き直すと同じ値が表示される
        /// </summary>
        private static void SavesAndReloads(string master, string[] edits, string[] expected)
        {
            string project = Host.NewProject();
            File.WriteAllText(Path.Combine(project, "Master", "UnitMaster.json"),
                "{\"UnitMaster\":[{\"unit_id\":1, \"prefab_path\":\"\"},{\"unit_id\":2, \"prefab_path\":\"\"},]}");
            var lines = new System.Collections.Generic.List<string> { $"menu DrateFen/MasterEditor/{master}", "click 1 1", "click 1 2" };
            lines.AddRange(edits);
            lines.Add("click 1 3");
            string output = Host.Editor(project, lines.ToArray());
            Assert.DoesNotContain("Exception", output);
            JsonDocument.Parse(File.ReadAllText(Path.Combine(project, "Master", master + "Master.json"))).Dispose();

            string reopened = Host.Editor(project, $"menu DrateFen/MasterEditor/{master}");
            foreach (string text in expected)
            {
                Assert.Contains(text, reopened);
            }
        }

        [Fact]
        public void EnemyMasterPicksUnitIdFromUnitMaster()
        {
            SavesAndReloads("Enemy", new[] { "set 1 7 Drop", "set 1 10 5", "set 1 11 2", "set 1 12 Big \"Spider\"", "set 1 13 herb\\1" },
                new[] { "7:<Drop>", "10:<5>  11:<2> {1|2}  12:<Big \"Spider\">  13:<herb\\1>" });
        }

        [Fact]
        public void PlayerMasterSavesAndReloads()
        {
            SavesAndReloads("Player", new[] { "set 1 7 Job", "set 1 10 3", "set 1 11 1", "set 1 12 \"Hero\"", "set 1 13 knight\\lv1" },
                new[] { "7:<Job>", "10:<3>  11:<1> {1|2}  12:<\"Hero\">  13:<knight\\lv1>" });
        }

        [Fact]
        public void EventMasterSavesAndReloads()
        {
            SavesAndReloads("Event", new[] { "set 1 6 Param", "set 1 9 4", "set 1 10 Event\\open.mos", "set 1 11 door \"A\"" },
                new[] { "6:<Param>", "9:<4>  10:<Event\\open.mos>  11:<door \"A\">" });
        }

        [Fact]
        public void BulletMasterSavesAndReloads()
        {
            SavesAndReloads("Bullet", new[] { "set 1 8 Pow\"er", "set 1 11 9", "set 1 12 2", "set 1 13 30", "set 1 14 2.5", "set 1 15 10" },
                new[] { "8:<Pow\"er>", "11:<9>  12:<2> {1|2}  13:<30>  14:<2.5>  15:<10>" });
        }
    }
}
