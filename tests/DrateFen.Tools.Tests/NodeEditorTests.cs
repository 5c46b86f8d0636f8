using System.IO;
using Xunit;

namespace DrateFen.Tools.Tests
{
    public class NodeEditorTests
    {
        /// <summary>
        /// 開始 → 算術演算 (hp += 5) → ステートラベル Attack（中に Idle）のグラフ
        /// </summary>
        private static readonly string[] CharacterGraph =
        {
            "menu DrateFen/CharacterEditor",
            "context 1 変数・定数/定数 100 100",
            "context 1 変数・定数/算術演算 200 0",
            "context 1 変数・定数/変数 200 100",
            "context 1 システム処理/ステートラベル 300 0",
            "click 1 3", "click 1 15",      // 開始.Out → 算術演算.In
            "click 1 8", "click 1 18",      // 定数.Out → 算術演算.Arg1
            "click 1 24", "click 1 30",     // 算術演算.Value → 変数.In
            "click 1 21", "click 1 40",     // 算術演算.Out → ステートラベル.In
            "set 1 12 5", "set 1 37 hp", "set 1 47 Attack",
            "click 1 46",                   // エディタを開く
            "context 2 システム処理/ステートラベル 100 0",
            "click 2 4", "click 2 9", "set 2 16 Idle",
        };

        [Fact]
        public void CharacterEditorOutputsScriptAndReopensSavedGraph()
        {
            string project = Host.NewProject();
            string mos = Path.Combine(project, "Character.mos");
            string xml = Path.Combine(project, "Master", "Character.xml");
            var lines = new System.Collections.Generic.List<string>(CharacterGraph)
            {
                "click 1 53", mos,              // スクリプトを出力
                "click 1 51", xml,              // 保存
            };
            string output = Host.Editor(project, lines.ToArray());
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("スクリプトを出力しました。", output);
            string script = File.ReadAllText(mos);
            Assert.Contains("#include \"Character_param.h\"", script);
            Assert.Contains("#define hp 3", script);
            Assert.Contains("[initialize]\n\taddi(r(hp), _i(5));\n\tbra(Attack);\n\texit();\n", script);
            Assert.Contains("[Attack]\n\tbra(Idle);\n", script);
            Assert.Contains("[Idle]\n", script);
            Assert.Equal("#include \"CommonCharacterLocalMemoryMap.h\"\n\n", File.ReadAllText(Path.Combine(project, "Character_param.h")));

            string again = Path.Combine(project, "Again.mos");
            string reopened = Host.Editor(project, "menu DrateFen/CharacterEditor", "click 1 7", xml, "click 1 53", again);
            Assert.Contains("== Attack ==", reopened);
            Assert.Equal(script.Replace("Character_param.h", "Again_param.h"), File.ReadAllText(again));
        }

        [Fact]
        public void RemovedNodeAndDisconnectedPinLeaveTheScript()
        {
            string project = Host.NewProject();
            string mos = Path.Combine(project, "Character.mos");
            var lines = new System.Collections.Generic.List<string>(CharacterGraph)
            {
                "click 2 5",                    // Idle への線を外す（編集中の線になる）
                "click 1 39",                   // Attack の x
                "click 1 43", mos,              // スクリプトを出力
            };
            string output = Host.Editor(project, lines.ToArray());
            Assert.DoesNotContain("== Attack ==", output.Substring(output.LastIndexOf("> click 1 39")));
            string script = File.ReadAllText(mos);
            Assert.Contains("[initialize]\n\taddi(r(hp), _i(5));\n\texit();\n", script);
            Assert.DoesNotContain("Attack", script);
        }
    }
}
