/*
 * Two xUnit tests drive the StageEditor menu through Host, which builds a fresh project and
 * replays text commands as clicks, field sets, file-dialog answers and scene edits, and returns
 * the editor's log text. The first test adds a user column, fills in a stage row, saves both the
 * XML edit data and the JSON master, then reopens the editor to check that the values load again.
 * The second test builds a scene under a comma-decimal locale and checks the init script, the
 * prefab and the binary collision file it writes.
 */
using System;
using System.IO;
using Xunit;

namespace DrateFen.Tools.Tests
{
    public class StageEditorTests
    {
        [Fact]
        public void StageListWithUserColumnSavesXmlAndJsonAndReloads()
        {
            string project = Host.NewProject();
            // Row 1 gets the user column Bgm with the value field.ogg. Row 2 gets stage id 5, a
            // prefab chosen by the path given after its click, and a script name.
            string output = Host.Editor(project, "menu DrateFen/StageEditor",
                "click 1 1", "click 1 1", "click 1 2", "set 1 6 Bgm", "set 1 12 field.ogg",
                "click 1 13",                                           // 1行目を編集
                "set 2 1 5", "click 2 3", Path.Combine(project, "Assets", "Stages", "Stage5.prefab"),
                "set 2 8 stage5.mos",
                "click 2 23",                                           // 編集データを保存する
                "click 1 3");                                           // StageMasterを保存
            Assert.Contains("StageMasterを保存しました.", output);
            Assert.Contains("<PrefabPath>Assets/Stages/Stage5.prefab</PrefabPath>", File.ReadAllText(Path.Combine(project, "Master", "StageEditData.xml")));
            // In the JSON the prefab path loses Assets/ and .prefab, the script name gains
            // script/, and collision_path is empty because no collision file was chosen. The user
            // column is written last, after the fixed keys.
            Assert.Contains("{\"stage_id\":5, \"prefab_path\":\"Stages/Stage5\", \"script_path\":\"script/stage5.mos\", \"collision_path\":\"\", "
                + "\"sight_count_x\":\"0\", \"sight_count_y\":\"0\", \"sight_offset\":\"0\", \"sight_row_offset\":\"0\", \"Bgm\":\"field.ogg\"}\n\t]",
                File.ReadAllText(Path.Combine(project, "Master", "StageMaster.json")));

            // A second session with only the menu command shows that both files are read back.
            string reopened = Host.Editor(project, "menu DrateFen/StageEditor");
            Assert.Contains("6:<Bgm>", reopened);
            Assert.Contains("10:<5>  11:<Assets/Stages/Stage5.prefab>  12:<field.ogg>", reopened);
            // The second row reads back with id 2 and empty paths.
            Assert.Contains("15:<2>  16:<>  17:<>", reopened);
        }

        [Fact]
        public void StageDataEditorWritesInitScriptPrefabAndCollision()
        {
            string project = Host.NewProject();
            // 小数点がカンマのロケールでもスクリプトの実数は「.」で書く
            string output = Host.CommaLocaleEditor(project, "menu DrateFen/StageEditor", "click 1 1", "click 1 10",
                "click 2 3", Path.Combine(project, "Assets", "Stage1.prefab"),
                "click 2 5", Path.Combine(project, "Master", "Stage1.cbin"),
                "click 2 7", Path.Combine(project, "Master", "Stage1_init.inc"),
                "set 2 10 4", "set 2 11 3", "set 2 12 2.5", "set 2 13 1.25",
                "object StageRoot",
                "cube Ground StageRoot", "component Ground CollisionAttribute",
                "field Ground CollisionAttribute.Attribute 2", "field Ground CollisionAttribute.GroupId 1",
                "field Ground transform.position 0 -1 0", "field Ground transform.eulerAngles 0 90 0", "field Ground transform.localScale 10 1 4",
                "object Probe StageRoot", "component Probe NavigationProbe", "field Probe NavigationProbe.Type Outer",
                "object P1 Probe", "field P1 transform.position 1 0 1",
                "click 2 17",                                           // 敵を配置
                "field Enemy transform.position 5 0 5", "field Enemy transform.eulerAngles 0 90 0",
                "field Enemy EnemyInfo.UnitId 12", "field Enemy EnemyInfo.Type EnemyLuckUnit", "field Enemy EnemyInfo.UniqueId 7",
                "click 2 18", "field Event EventInfo.EventId 4", "field Event transform.localScale 2 2 2",
                "click 2 19", "field StaticObject StaticObjectInfo.UnitId 30",
                "click 2 20", "field Team TeamInfo.TeamId 1",
                "click 2 21", "field TeamRespawn TeamInfo.TeamId 2", "field TeamRespawn transform.position 3 0 -3",
                "click 2 22",                                           // ファイルを出力して保存する
                "click 1 3");
            Assert.Contains("各種ファイルを出力しました.", output);

            string script = File.ReadAllText(Path.Combine(project, "Master", "Stage1_init.inc"));
            Assert.StartsWith("[stage_init]\n\n\tlvl_StageInfo(1);\n", script);
            // Team 1 keeps a zero position. The respawn team takes its position (3, 0, -3),
            // written with two decimals.
            Assert.Contains("\tlvl_teamInitPos(1,0.00f,0.00f,0.00f,0.00f,0);\n\t// リスポーン配置\n\tlvl_teamRspnPos(2,3.00f,0.00f,-3.00f,0.00f,0);\n", script);
            // The three 2.00f values are the Event's localScale.
            Assert.Contains("\tlvl_EventTriger( 4, 0.00f, 0.00f, 0.00f, 2.00f, 2.00f, 2.00f, 0.0f );\n", script);
            Assert.Contains("\tlbl_staticID( 30 );\n", script);
            // The enemy's Y euler angle of 90 is written as an integer angle.
            Assert.Contains("\tlvl_pop_pos(5.00f,0.00f,5.00f);\n\tlvl_pop_angle(90);\n\tlvl_pop_group(0);\n\tlvl_pop_enemyUnitID(12);\n\tlvl_pop_enemyLUID(7);\n", script);
            // The four values set on row 2, columns 10 to 13, are written as the sight info at the
            // end of the script.
            Assert.EndsWith("\tlvl_set_sight_info(4, 3, 2.50f, 1.25f);\n\n\tret();\n", script);

            string prefab = File.ReadAllText(Path.Combine(project, "Assets", "Stage1.prefab"));
            Assert.Contains("\"name\": \"Ground\"", prefab);
            Assert.Contains("CollisionAttribute", prefab);
            Assert.Contains("\"Type\": 1", prefab);                  // NavigationProbe.Type = Outer

            using var reader = new BinaryReader(File.OpenRead(Path.Combine(project, "Master", "Stage1.cbin")));
            Assert.Equal("CBIN", new string(reader.ReadChars(4)));
            Assert.Equal(3, reader.ReadInt32());
            // Bytes 8 to 15 are skipped. The header of five (offset, count) pairs starts at byte
            // 16.
            reader.BaseStream.Position = 16;
            int[] header = new int[10];
            for (int i = 0; i < header.Length; i++)
            {
                header[i] = reader.ReadInt32();
            }
            // shape, triangle, vertex, inner probe, outer probe の (offset, count)
            Assert.Equal(new[] { 64, 1, 128, 12, 272, 8, 368, 0, 368, 1 }, header);
            reader.BaseStream.Position = 64;
            Assert.Equal(new[] { 2, 0, 1, 0, 12, 0, 8 }, new[] { reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32() });
            // 頂点0 (-0.5,-0.5,-0.5) を 拡大 (10,1,4) → Y軸90度回転 → 平行移動 (0,-1,0) = (-2, -1.5, 5)、小数3桁に丸め
            reader.BaseStream.Position = 272;
            Assert.Equal(-2.0f, reader.ReadSingle(), 3);
            Assert.Equal(-1.5f, reader.ReadSingle(), 3);
            Assert.Equal(5.0f, reader.ReadSingle(), 3);
            reader.BaseStream.Position = 368;
            // The single outer probe is P1's position (1, 0, 1).
            Assert.Equal(new[] { 1f, 0f, 1f }, new[] { reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle() });

            // The collision path is stored with a collision/ prefix in place of the Master folder.
            Assert.Contains("\"collision_path\":\"collision/Stage1.cbin\"", File.ReadAllText(Path.Combine(project, "Master", "StageMaster.json")));
        }
    }
}
