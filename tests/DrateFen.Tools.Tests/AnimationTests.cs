using System;
using System.IO;
using System.Text;
using Xunit;

namespace DrateFen.Tools.Tests
{
    public class AnimationTests
    {
        [Fact]
        public void AnimationConverterSavesEditFileReopensItAndMakesClipsAndController()
        {
            string project = Host.NewProject();
            Directory.CreateDirectory(Path.Combine(project, "Assets", "Anim"));
            File.WriteAllText(Path.Combine(project, "Assets", "Anim", "Walk.fbx"), "");
            File.WriteAllText(Path.Combine(project, "Assets", "Anim", "Run.fbx"), "");
            string editFile = Path.Combine(project, "Assets", "Unit", "UnitAnim.prefab");
            string created = Host.Editor(project, "menu DrateFen/AnimationConverter",
                "click 1 15", "click 1 16", "click 1 17",                           // 編集ファイルが無いうちは何もしない
                "click 1 2", editFile, Path.Combine(project, "Assets", "Anim"),     // 新規作成、アニメーションフォルダ
                "click 1 15", Path.Combine(project, "Assets", "Anim", "Walk.fbx"),  // データを追加
                "click 1 23", Path.Combine(project, "Assets", "Anim", "Run.fbx"),
                "set 1 16 walk", "set 1 19 30", "set 1 21 true",
                "set 1 24 run", "set 1 26 5", "set 1 27 20", "set 1 28 1.5",
                "click 1 32");                                                      // データを保存
            Assert.DoesNotContain("Exception", created);
            string prefab = File.ReadAllText(editFile);
            Assert.Contains("AnimationData", prefab);
            Assert.Contains("\"FbxBasePath\": \"Assets/Anim\"", prefab);

            string output = Host.Editor(project, "menu DrateFen/AnimationConverter",
                "click 1 3", editFile,                                              // 編集
                "click 1 33", Path.Combine(project, "Assets", "Unit"));             // データを作成
            Assert.Contains("15:<1>  16:<walk>  17:GameObject=<Assets/Anim/Walk.fbx>  18:<0>  19:<30>", output);
            Assert.Contains("23:<2>  24:<run>  25:GameObject=<Assets/Anim/Run.fbx>  26:<5>  27:<20>  28:<1.5>  29:<false>", output);
            Assert.Contains("\"type\": \"UnityEngine.AnimationClip\"", File.ReadAllText(Path.Combine(project, "Assets", "Unit", "Clip", "walk.anim")));
            Assert.True(File.Exists(Path.Combine(project, "Assets", "Unit", "Clip", "run.anim")));
            string meta = File.ReadAllText(Path.Combine(project, "Assets", "Anim", "Run.fbx.meta")).Replace(" ", "");
            Assert.Contains("\"firstFrame\":5,\n\"lastFrame\":20,\n\"loopTime\":false", meta.Replace("\r", ""));
            string controller = File.ReadAllText(Path.Combine(project, "Assets", "Unit", "Animator", "UnitAnim.controller"));
            Assert.Contains("\"motion\": \"Assets/Unit/Clip/walk.anim\"", controller);
            Assert.Contains("\"motion\": \"Assets/Unit/Clip/run.anim\"", controller);
        }

        [Fact]
        public void ListFilesImportClipAndControllerInFileReadMode()
        {
            string root = Path.Combine(Path.GetTempPath(), "DrateFenTests", Guid.NewGuid().ToString("N"));
            string project = Path.Combine(root, "Client", "Unity");
            Directory.CreateDirectory(Path.Combine(project, "Assets", "Anim"));
            File.WriteAllText(Path.Combine(project, "Assets", "Anim", "Walk.fbx"), "");
            Directory.CreateDirectory(Path.Combine(root, "Editor", "ImportFbx"));
            File.WriteAllText(Path.Combine(root, "Editor", "ImportFbx", "fbx_import_anim.txt"),
                "No\tRun\tImportFile\tMakeFile\n"                                    // 列数が合わず読み飛ばす行
                + "0\t1\tAssets/Anim/Walk\tAssets/Unit/Clip/walk\t0\t45\t1\n"
                + "1\t0\tAssets/Anim/Walk\tAssets/Unit/Clip/skip\t0\t10\t0\n");
            Directory.CreateDirectory(Path.Combine(project, "Project", "Tools", "MakeUnitData"));
            File.WriteAllText(Path.Combine(project, "Project", "Tools", "MakeUnitData", "fbx_import_unit_animlist.txt"),
                "No\tRun\tController\n0\t1\tAssets/Unit/Animator/Unit\t1\tAssets/Unit/Clip/walk\twalk\n");

            string current = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(project);
            try
            {
                ImportFbxUnitAnim.ImportFbxAnim(ImportFbxUnit.InfoSetMode.FileRead);
                ImportFbxUnitAnimlist.ImportFbxAnimlist(ImportFbxUnit.InfoSetMode.FileRead);
            }
            finally
            {
                Directory.SetCurrentDirectory(current);
            }
            Assert.True(File.Exists(Path.Combine(project, "Assets", "Unit", "Clip", "walk.anim")));
            Assert.False(File.Exists(Path.Combine(project, "Assets", "Unit", "Clip", "skip.anim")));
            Assert.Contains("\"lastFrame\": 45", File.ReadAllText(Path.Combine(project, "Assets", "Anim", "Walk.fbx.meta")));
            string controller = File.ReadAllText(Path.Combine(project, "Assets", "Unit", "Animator", "Unit.controller"));
            Assert.Contains("\"name\": \"walk\"", controller);
            Assert.Contains("\"motion\": \"Assets/Unit/Clip/walk.anim\"", controller);
        }

        [Fact]
        public void FileOperatorReadsTextLinesAndBinaryValues()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "一行目\nline2\n");
            var reader = new CFileOperator();
            Assert.True(reader.ReadAllToEnd(file));
            Assert.Equal("一行目\nline2\n", reader.Text);
            Assert.True(reader.ReadAllLine(file));
            Assert.Equal(new object[] { "一行目", "line2" }, reader.Texts.ToArray());
            Assert.False(reader.ReadAllLine(file + ".none"));

            using (var writer = new BinaryWriter(File.Create(file)))
            {
                writer.Write(-123456);
                writer.Write((short)-2);
                writer.Write((byte)200);
                writer.Write(1.5f);
                writer.Write(Encoding.UTF8.GetBytes("名前\0"));
                writer.Write(new byte[] { 3 });
                writer.Write(Encoding.UTF8.GetBytes("abc\0skip\0"));
                writer.Write(7);
            }
            Assert.True(reader.ReadAllBin(file));
            Assert.Equal(-123456, reader.GetInt());
            Assert.Equal((short)-2, reader.GetShort());
            Assert.Equal((byte)200, reader.GetByte());
            Assert.Equal(1.5f, reader.GetFloat());
            Assert.Equal("名前", reader.GetString());
            Assert.Equal("abc", reader.GetLenString());
            reader.JumpString();
            Assert.Equal(7, reader.GetInt());
        }
    }
}
