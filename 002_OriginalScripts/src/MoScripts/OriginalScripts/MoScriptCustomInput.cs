namespace MoSample.ConstDefine
{
	public static class CustomInput
	{
		/// <summary>
		/// カスタム入力タイプ
		/// </summary>
		public enum INPUT_TYPE
		{
			/// <summary>
			/// Compared against int_param[0] of custom input, so these numbers must stay fixed.
			/// </summary>
			SKILL_REQUEST = 0,	//!< スキルリクエスト
			SKILL_TARGET  = 1,	//!< スキルターゲット変更
		};

	}
}
