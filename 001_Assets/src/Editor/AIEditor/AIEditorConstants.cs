namespace DrateFen.Tools.Editor.AIEditor
{
    /// <summary>
    /// 変数タイプ.
    /// </summary>
    public enum SystemVariableType
    {
        /// <summary>中断タイプ.</summary>
        InterruptType,
        /// <summary>ユニットID.</summary>
        UnitId,
        /// <summary>目標ユニットID.</summary>
        TargetUnitId,
    }

    /// <summary>
    /// 定数タイプ.
    /// </summary>
    public enum SystemConstantType
    {
        /// <summary>検索タイプ.</summary>
        AI_SEARCH_HIT = 1,
    }
}
