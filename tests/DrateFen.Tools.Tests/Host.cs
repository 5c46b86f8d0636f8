using System;
using System.Diagnostics;
using System.IO;

namespace DrateFen.Tools.Tests
{
    /// <summary>
    /// README と同じく、エディタホストと MoSample を別プロセスで動かす
    /// </summary>
    internal static class Host
    {
        /// <summary>空のマスターを持つプロジェクトフォルダ</summary>
        internal static string NewProject()
        {
            string project = Path.Combine(Path.GetTempPath(), "DrateFenTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(project, "Master"));
            foreach (string master in new[] { "Unit", "Enemy", "Player", "Event", "Bullet" })
            {
                File.WriteAllText(Path.Combine(project, "Master", master + "Master.json"), $"{{\"{master}Master\":[]}}");
            }
            return project;
        }

        /// <summary>エディタホストにコマンドを一行ずつ渡し、出力を返す</summary>
        internal static string Editor(string project, params string[] lines) => Run("UnityEditorHost.dll", project, lines).Output;

        /// <summary>小数点がカンマのロケール (de_DE) でエディタホストを動かす</summary>
        internal static string CommaLocaleEditor(string project, params string[] lines) => Run("UnityEditorHost.dll", project, lines, "de_DE.UTF-8").Output;

        internal static (string Output, int ExitCode) Run(string dll, string arguments, params string[] lines) => Run(dll, arguments, lines, null);

        private static (string Output, int ExitCode) Run(string dll, string arguments, string[] lines, string locale)
        {
            var info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, dll)}\" {arguments}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            if (locale != null)
            {
                info.Environment["LC_ALL"] = locale;
            }
            using Process process = Process.Start(info);
            process.StandardInput.Write(string.Join("\n", lines) + "\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            process.WaitForExit();
            return (output, process.ExitCode);
        }
    }
}
