// ゲームサーバーフレームワーク (DrateFen.ActionCore) の代替: ゲームサーバーは再現しない。
// マスターの登録を保持し、標準入力の一行を reset / exit として扱うだけの起動・終了の枠。
using System;
using System.Collections.Generic;
using DrateFen.ConstDefine;

namespace DrateFen.ConstDefine
{
    /// <summary>
    /// マスター名
    /// </summary>
    public enum MasterName
    {
        STAGE_MASTER,
        UNIT_MASTER,
        PLAYER_MASTER,
        ENEMY_MASTER,
        BULLET_MASTER,
        EVENT_MASTER,
    }
}

namespace DrateFen.ActionCore.Resource
{
    public static class ResourceManager
    {
        public static string ResourcePath { get; set; }
    }
}

namespace DrateFen.ActionCore.GameObject.MasterData
{
    public class MasterManager
    {
        public static MasterManager Instance { get; } = new MasterManager();

        public Dictionary<MasterName, string> Masters { get; } = new Dictionary<MasterName, string>();

        public void AddMaster(MasterName name, string path)
        {
            Masters[name] = path;
        }
    }
}

namespace DrateFen.ActionCore.Script
{
    public delegate void PlayerInputCustom(int unit_id, int[] int_param, float[] float_param);
}

namespace DrateFen.ActionCore.Framework
{
    using DrateFen.ActionCore.GameObject.MasterData;
    using DrateFen.ActionCore.Script;

    public enum ServerResult
    {
        CONTINUE,
        RESET,
        EXIT,
    }

    public class ServerFramework : IDisposable
    {
        private readonly string[] m_args;

        public PlayerInputCustom CallbackPlayerInputCustom { get; set; }

        public ServerFramework(string[] args)
        {
            m_args = args;
        }

        public void Initialise()
        {
            Console.WriteLine($"ServerFramework started: {string.Join(" ", m_args)}");
            foreach (KeyValuePair<MasterName, string> master in MasterManager.Instance.Masters)
            {
                Console.WriteLine($"  {master.Key}: {master.Value}");
            }
        }

        public ServerResult Update()
        {
            string line = Console.ReadLine();
            if (line == null || line.Trim() == "exit")
            {
                return ServerResult.EXIT;
            }
            return line.Trim() == "reset" ? ServerResult.RESET : ServerResult.CONTINUE;
        }

        public void Close()
        {
            Console.WriteLine("ServerFramework closed");
        }

        public void Dispose()
        {
        }
    }
}
