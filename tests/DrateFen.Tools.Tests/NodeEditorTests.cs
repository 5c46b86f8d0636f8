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
                "context 1 共通処理/ユニットバフ効果設定 400 200",
                "set 1 62 true",                // 有効
                "click 1 68", mos,              // スクリプトを出力
                "click 1 66", xml,              // 保存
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
            string other = Path.Combine(project, "Master", "Other.xml");
            File.WriteAllText(other, "<Other />");
            string reopened = Host.Editor(project, "menu DrateFen/CharacterEditor", "click 1 10", "click 1 7", xml, "click 1 68", again,
                "click 1 64", other,            // 読めないファイルを開く
                "click 1 65");                  // 上書き保存は開いていたファイルへ
            Assert.Contains("== Attack ==", reopened);
            Assert.Contains("62:有効=<true>", reopened);
            Assert.DoesNotContain("] LocalMemory", reopened.Substring(reopened.IndexOf("> click 1 68")));
            Assert.Equal(script.Replace("Character_param.h", "Again_param.h"), File.ReadAllText(again));
            Assert.Equal("<Other />", File.ReadAllText(other));
            Assert.Contains("SetUnitBuffStatusNode", File.ReadAllText(xml));
        }

        [Fact]
        public void CharacterEditorNodesWriteCallsDefaultsAndInvariantLiterals()
        {
            string project = Host.NewProject();
            string mos = Path.Combine(project, "Nodes.mos");
            string output = Host.CommaLocaleEditor(project, "menu DrateFen/CharacterEditor",
                "context 1 システム処理/待機 100 0",
                "context 1 ユニット制御/アニメーションパラメータ 200 0",
                "context 1 ユニット制御/前方へ移動 300 0",
                "context 1 共通処理/ユニット生成 400 0",
                "context 1 変数・定数/定数 400 200",
                "context 1 変数・定数/比較分岐 500 0",
                "context 1 変数・定数/変数 500 200",
                "context 1 変数・定数/定数 500 300",
                "context 1 システム処理/ステートラベル 600 0",
                "click 1 3", "click 1 8", "click 1 11", "click 1 17", "click 1 20", "click 1 27",
                "click 1 30", "click 1 35",     // 前方へ移動 → ユニット生成（勢力ID・位置は未接続）
                "click 1 52", "click 1 38",     // 定数 → UnitMasterId
                "click 1 47", "click 1 59", "click 1 80", "click 1 62", "click 1 87", "click 1 65", "click 1 68", "click 1 94",
                "set 1 14 1.5", "set 1 24 speed", "set 1 56 7", "set 1 74 Arg1 < Arg2", "set 1 83 Float", "set 1 84 x",
                "set 1 90 Float", "set 1 91 2.0625", "set 1 101 Near",
                "set 1 23 Float", "set 1 25 0.0625",
                "click 1 108", mos,
                "click 1 67",                   // 比較分岐の Arg2 を外す
                "click 1 108", Path.Combine(project, "NoArg2.mos"));
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("スクリプトの出力に失敗しました。", output);
            Assert.Contains("\twait(1.50f);\n\tUnit_ParameterNameFloat(\"speed\", _f(0.0625f));\n\tUnit_move_front();\n"
                + "\tcmn_unit_create(_i(7), _i(0), _v3(0.0f, 0.0f, 0.0f));\n\tcmpf(r(x), _f(2.0625f));\n\tblt(Near);\n", File.ReadAllText(mos));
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

        /// <summary>
        /// Initialize: count = 3、Action0 (5m 未満, 60%): count >= 3 なら Chase、Action1 (12m 未満)
        /// </summary>
        private static readonly string[] AIGraph =
        {
            "menu DrateFen/AIEditor",
            "click 1 9",
            "click 1 9",
            "set 1 21 5",
            "set 1 22 60",
            "set 1 26 12",
            "click 1 18",
            "context 2 変数・定数/定数 100 100",
            "context 2 変数・定数/変数の設定 200 0",
            "context 2 変数・定数/変数 200 100",
            "click 2 4",
            "click 2 16",
            "click 2 9",
            "click 2 19",
            "click 2 25",
            "click 2 30",
            "set 2 13 3",
            "set 2 37 count",
            "click 1 23",
            "context 3 変数・定数/比較分岐 100 0",
            "context 3 変数・定数/変数 100 100",
            "context 3 変数・定数/定数 100 200",
            "context 3 システム処理/ステートラベル 200 0",
            "click 3 4",
            "click 3 9",
            "click 3 30",
            "click 3 12",
            "click 3 37",
            "click 3 15",
            "click 3 18",
            "click 3 44",
            "set 3 34 count",
            "set 3 41 3",
            "set 3 24 Arg1 >= Arg2",
            "set 3 51 Chase",
        };

        [Fact]
        public void AIEditorOutputsInitializeDistanceAndActionBlocksAndReopens()
        {
            string project = Host.NewProject();
            string mos = Path.Combine(project, "Enemy.mos");
            string xml = Path.Combine(project, "Master", "Enemy.xml");
            var lines = new System.Collections.Generic.List<string>(AIGraph)
            {
                "context 2 共通処理/ユニットバフ効果設定 400 200", "set 2 52 true",
                "click 1 6", mos, "click 1 4", xml,
            };
            string output = Host.Editor(project, lines.ToArray());
            Assert.DoesNotContain("Exception", output);
            string script = File.ReadAllText(mos);
            Assert.Contains("#define count 8", script);
            Assert.Contains("[initialize]\n\tbra(__Initialize__Enemy);\n\texit();\n", script);
            Assert.Contains("[__Initialize__Enemy]\n\tldi(r(count), _i(3));\n\tbra(__Default);\n", script);
            Assert.Contains("[__Default]\n\twait(100.0f);\n\tbra(__Idle);\n", script);
            Assert.Contains("\tcmpf(r(__Distance), _f(5.00f));\n\tblt(__Distance5000);\n\tcmpf(r(__Distance), _f(12.00f));\n\tblt(Action1);\n", script);
            Assert.Contains("[__Distance5000]\n\tcmpblt(r(__RandomValue), _i(60), Action0);\n", script);
            Assert.Contains("[Action0]\n\tcmpi(r(count), _i(3));\n\tbge(Chase);\n\tbra(__Default);\n", script);
            Assert.Contains("[Chase]\n", script);
            Assert.Equal("#include \"CommonAILocalMemoryMap.h\"\n\n", File.ReadAllText(Path.Combine(project, "Enemy_param.h")));

            string again = Path.Combine(project, "Again.mos");
            string other = Path.Combine(project, "Master", "Other.xml");
            File.WriteAllText(other, "<Other />");
            string reopened = Host.Editor(project, "menu DrateFen/AIEditor", "click 1 5", "click 1 2", xml, "click 1 18", "click 1 6", again,
                "click 1 2", other,             // 読めないファイルを開く
                "click 1 3");                   // 上書き保存は開いていたファイルへ
            Assert.Contains("52:有効=<true>", reopened);
            Assert.DoesNotContain("] LocalMemory", reopened.Substring(reopened.IndexOf("> click 1 18")));
            Assert.Equal(script.Replace("Enemy", "Again"), File.ReadAllText(again));
            Assert.Equal("<Other />", File.ReadAllText(other));
        }

        [Fact]
        public void NewAIFileInitializeHasNodeMenu()
        {
            string output = Host.Editor(Host.NewProject(), "menu DrateFen/AIEditor", "click 1 1", "click 1 18", "context 2 変数・定数/定数 100 100");
            Assert.Contains("== 定数 ==", output);
        }

        [Fact]
        public void AIEditorReportsAFailedInitializeGraph()
        {
            string project = Host.NewProject();
            string output = Host.Editor(project, "menu DrateFen/AIEditor", "click 1 18",
                "context Initialize システム処理/ステートラベル 200 0",
                "context Initialize システム処理/ステートラベル 300 0",
                "set Initialize 16 Dup", "set Initialize 26 Dup",
                "click 1 6", Path.Combine(project, "Dup.mos"),          // ステートラベルが重複
                "click Initialize 18",
                "context Initialize 変数・定数/比較分岐 100 100",
                "click Initialize 4", "click Initialize 19",
                "click 1 6", Path.Combine(project, "NoTrue.mos"));      // 比較分岐の True が未接続
            Assert.Equal(3, output.Split("スクリプトの出力に失敗しました。").Length);
            Assert.DoesNotContain("スクリプトを出力しました。", output);
        }

        [Fact]
        public void LocalMemoryCommonDataIsSavedAndUsedByTheNextScript()
        {
            string project = Host.NewProject();
            string mos = Path.Combine(project, "Character.mos");
            Host.Editor(project, "menu DrateFen/CharacterEditor", "click 1 10",
                "click 2 3", "click 2 3", "click 2 3",
                "set 2 11 life", "set 2 12 Int", "set 2 16 speed", "set 2 17 Float", "set 2 21 junk",
                "click 2 23",               // junk を削除
                "click 2 10",               // life を下へ
                "click 2 20", "set 2 28 timer", "set 2 29 Short",
                "click 2 1",                // 共通データを保存
                "click 1 11", mos);
            Assert.Equal("#define COMMON_SPEED 0\n#define get_COMMON_SPEED(r) ldf(r, l(COMMON_SPEED))\n#define set_COMMON_SPEED(r) lmemset(COMMON_SPEED, r)\n\n"
                + "#define COMMON_LIFE 4\n#define get_COMMON_LIFE(r) ldi(r, l(COMMON_LIFE))\n#define set_COMMON_LIFE(r) lmemset(COMMON_LIFE, r)\n\n"
                + "#define COMMON_LOCAL_MEMORY_OFFSET 8\n",
                File.ReadAllText(Path.Combine(project, "Master", "CommonCharacterLocalMemoryMap.h")));
            Assert.Contains("<Name>speed</Name>", File.ReadAllText(Path.Combine(project, "Master", "CommonCharacterLocalMemoryMap.xml")));
            Assert.Contains("#define CHARACTER_TIMER ( COMMON_LOCAL_MEMORY_OFFSET + 0 )\n#define get_CHARACTER_TIMER(r) lds(r, l(CHARACTER_TIMER))",
                File.ReadAllText(Path.Combine(project, "Character_param.h")));
            Assert.Contains("#define speed 3\n#define life 4\n#define timer 5\n", File.ReadAllText(mos));
        }
    }
}
