// ゲームサーバーフレームワークの DrateFen.MoUtility の代替: MoSample が呼ぶ引数解析 (Command) とログ出力の設定 (Etc / Debug) のみ。
using System;
using System.Collections.Generic;

namespace DrateFen.MoUtility
{
    /// <summary>
    /// 引数の入力タイプ
    /// </summary>
    public enum ArgumentInputType
    {
        FLAG,   // 値を取らないフラグ
        DATA,   // 次の引数を値として取る
    }

    /// <summary>
    /// 引数の定義（長い名前、短い名前、入力タイプ）
    /// </summary>
    public class ArgumentType
    {
        public string LongName { get; }
        public string ShortName { get; }
        public ArgumentInputType InputType { get; }

        public ArgumentType(string longName, string shortName, ArgumentInputType inputType)
        {
            LongName = longName;
            ShortName = shortName;
            InputType = inputType;
        }

        public ArgumentType(string longName, ArgumentInputType inputType) : this(longName, null, inputType)
        {
        }

        internal bool Is(string name) => name == LongName || (ShortName != null && name == ShortName);
    }

    /// <summary>
    /// コマンドライン引数の解析結果
    /// </summary>
    public class Command
    {
        private readonly Dictionary<ArgumentType, string> m_values = new Dictionary<ArgumentType, string>();
        private readonly ArgumentType[] m_types;

        public Command(string[] args, ArgumentType[] types)
        {
            m_types = types;
            for (int i = 0; i < args.Length; ++i)
            {
                ArgumentType type = Find(args[i]);
                if (type == null)
                {
                    throw new ArgumentException($"不明な引数です: {args[i]}");
                }
                if (type.InputType == ArgumentInputType.FLAG)
                {
                    m_values[type] = "";
                }
                else if (i + 1 < args.Length)
                {
                    m_values[type] = args[++i];
                }
                else
                {
                    throw new ArgumentException($"引数の値がありません: {args[i]}");
                }
            }
        }

        private ArgumentType Find(string name) => Array.Find(m_types, t => t.Is(name));

        /// <summary>
        /// 値を取得（長い名前、短い名前のどちらでも可）。指定がなければ null
        /// </summary>
        public string GetValue(string name)
        {
            ArgumentType type = Find(name);
            return type != null && m_values.TryGetValue(type, out string value) ? value : null;
        }

        /// <summary>
        /// フラグが指定されたか
        /// </summary>
        public bool GetFlag(string name)
        {
            ArgumentType type = Find(name);
            return type != null && m_values.ContainsKey(type);
        }
    }

    /// <summary>
    /// ログ出力
    /// </summary>
    public static class Etc
    {
        public static bool LogEnable { get; set; }

        public static void LogWrite(string message)
        {
            if (LogEnable)
            {
                Console.WriteLine(message);
            }
        }
    }

    /// <summary>
    /// デバッグ情報出力
    /// </summary>
    public static class Debug
    {
        public static bool LogEnable { get; set; }
        public static bool ShowConsole { get; set; }
    }
}
