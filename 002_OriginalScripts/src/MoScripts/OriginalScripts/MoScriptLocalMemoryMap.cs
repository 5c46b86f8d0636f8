/*
 * Byte offsets into a character's local memory: common fields sit 4 bytes apart from 0 to 20, and
 * per-script layouts start at LOCAL_MEMORY_OFFSET (24).
 */
namespace MoSample.MemoryMap
{
	class MoScriptLocalMemoryMap
	{
		/// <summary>
		/// キャラクター共通メモリマップ
		/// </summary>
		public enum CharacterCommon
		{
			HP					= 0,		// HP
			ATK					= 4,		// 攻撃力
			ATK_RATE			= 8,		// 攻撃力倍率
			DEF					= 12,		// 防御力
			DEF_RATE			= 16,		// 防御力倍率
			BUFF_ATK_ID			= 20,		// バフデバフのID管理(味方の場合バフID、敵の場合デバフIDを入力。IDはロジック用の定義ファイルを参照する。)
			LOCAL_MEMORY_OFFSET	= 24,		// 個別スクリプトでメモリを使用する場合に使う先頭アドレスオフセット値
		};

		public enum SimpleSpider
		{
			ENEMY_ID			= (int)CharacterCommon.LOCAL_MEMORY_OFFSET,	// 敵マスターのID
		};

		public enum SimplePlayer
		{
			/// <summary>
			/// TEAM_ID, SKILL_ID and SKILL_PARAM fall at offsets 24, 28 and 32, so
			/// SimplePlayer.TEAM_ID shares offset 24 with SimpleSpider.ENEMY_ID.
			/// </summary>
			TEAM_ID				= (int)CharacterCommon.LOCAL_MEMORY_OFFSET + 0,		// チームID
			SKILL_ID			= (int)CharacterCommon.LOCAL_MEMORY_OFFSET + 4,		// スキルのID
			SKILL_PARAM			= (int)CharacterCommon.LOCAL_MEMORY_OFFSET + 8,		// スキルの引数
		};
	}
}
