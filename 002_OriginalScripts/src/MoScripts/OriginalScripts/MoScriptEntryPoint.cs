/*
 * Reads command-line options, points resource loading at the data directory, sets log and debug
 * switches, and registers six master JSON files found under "<data>/master/". It then drives a
 * server framework: Initialise, attach the custom-input callback, and call Update in a loop until
 * it reports EXIT. A RESET result closes the framework, waits one second and initialises it again
 * within the same loop. Any exception prints its message and waits for a key, and Close runs in
 * the finally block whichever way the loop ends.
 */
using System;
using System.Threading;
using System.IO;

using DrateFen.ActionCore.Resource;
using DrateFen.ActionCore.Script;
using DrateFen.ActionCore.Framework;

using DrateFen.ActionCore.GameObject.MasterData;
using DrateFen.ConstDefine;
using DrateFen.MoUtility;

namespace MoSample
{
    class EntryPoint
    {
		static void Main(string[] args)
        {
            //引数から設定を取得
            Command parameter = new Command(args, new ArgumentType[]{
            new ArgumentType("--help", "-h", ArgumentInputType.FLAG),
            new ArgumentType("--data", "-d", ArgumentInputType.DATA),
            new ArgumentType("--debug", ArgumentInputType.FLAG),
            new ArgumentType("--log", ArgumentInputType.FLAG) });

            // リソースパス
            ResourceManager.ResourcePath = Path.Combine(parameter.GetValue("-d"));
            // ログの保存フラグ
            DrateFen.MoUtility.Etc.LogEnable = parameter.GetFlag("--log");
            // デバッグ情報出力フラグ
            DrateFen.MoUtility.Debug.LogEnable = parameter.GetFlag("--debug");
            // 裏コンソール表示（デバッグ用）
            DrateFen.MoUtility.Debug.ShowConsole = true;

            //マスターデータをセット
            MasterManager.Instance.AddMaster(MasterName.STAGE_MASTER, ResourceManager.ResourcePath + "/master/StageMaster.json");
            // Each path joins the data directory and "/master/" by plain string concatenation, so
            // the "-d" value should not end with a separator.
            MasterManager.Instance.AddMaster(MasterName.UNIT_MASTER, ResourceManager.ResourcePath + "/master/UnitMaster.json");
            MasterManager.Instance.AddMaster(MasterName.PLAYER_MASTER, ResourceManager.ResourcePath + "/master/PlayerMaster.json");
            MasterManager.Instance.AddMaster(MasterName.ENEMY_MASTER, ResourceManager.ResourcePath + "/master/EnemyMaster.json");
            MasterManager.Instance.AddMaster(MasterName.BULLET_MASTER, ResourceManager.ResourcePath + "/master/BulletMaster.json");
            MasterManager.Instance.AddMaster(MasterName.EVENT_MASTER, ResourceManager.ResourcePath + "/master/EventMaster.json");

			// サーバー用フレームワーククラス
            using(ServerFramework serverFramework = new ServerFramework(args))
            {
				try
				{
					serverFramework.Initialise();

					// The handler is attached after Initialise and before the first Update.
					serverFramework.CallbackPlayerInputCustom = OnPlayerInputCustom;

					while (true)
					{
						// Any result other than EXIT or RESET simply starts the next Update pass.
						ServerResult framework_result = serverFramework.Update();
						if (framework_result == ServerResult.EXIT)
						{
							break;
						}
						else if (framework_result == ServerResult.RESET)
						{
							//フレームワークの再起動
							//rebootモードを使うのはサーバ用のScriptクラスを用いて新規Scriptクラスを生成する必要がある場合のみ
							DrateFen.MoUtility.Etc.LogWrite("ReBoot Start");
							DrateFen.MoUtility.Etc.LogWrite("Framework Stop");
							serverFramework.Close();
							// The one-second pause (1000 ms) comes between Close and the next
							// Initialise during a reboot.
							Thread.Sleep(1000);
							serverFramework.Initialise();
							DrateFen.MoUtility.Etc.LogWrite("Framework Start");
						}
					}
				}
				catch (Exception error)
				{
					// Only the message is printed, and ReadKey holds the console window open until
					// a key is pressed.
					Console.WriteLine(error.Message);
					Console.ReadKey();
				}
				finally
				{
					// Runs after EXIT breaks the loop and also after an exception has been
					// handled.
					serverFramework.Close();
				}
			}
		}

		/// <summary>
		/// カスタム入力処理
		/// </summary>
		/// <param name="unit_id">ユニットID</param>
		/// <param name="int_param">amount_int(2) - 0:入力の種類, 1:ターゲットユニットID</param>
		/// <param name="float_param">amount_float(1) - 0:なし</param>
		static void OnPlayerInputCustom(int unit_id, int[] int_param, float[] float_param)
		{
			switch (int_param[0])
			{
			}
		}
	}
}
