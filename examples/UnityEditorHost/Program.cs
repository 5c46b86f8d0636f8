// Unity エディタの代わりに、ツールのウィンドウを標準入力のコマンドで操作するホスト。
// 使い方: dotnet run --project examples/UnityEditorHost -- [プロジェクトフォルダ]
using System;
using System.IO;

namespace UnityEditorHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Without an argument, uses examples/UnityEditorHost/Project under the start
            // directory; the folder is created if missing and made current before Run, since asset
            // paths resolve against the current directory.
            string project = args.Length > 0 ? args[0] : Path.Combine("examples", "UnityEditorHost", "Project");
            Directory.CreateDirectory(project);
            Directory.SetCurrentDirectory(project);
            Console.WriteLine($"project: {Directory.GetCurrentDirectory()}");
            new EditorHost(Console.In, Console.Out).Run();
        }
    }
}
