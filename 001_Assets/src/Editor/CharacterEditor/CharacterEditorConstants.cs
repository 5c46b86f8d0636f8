/*
 * Declares the enums the character editor uses for animation parameter kinds, system constants and
 * system variables; its SystemConstantType and SystemVariableType are separate from the same-named
 * enums in the AI editor namespace and have their own members and values.
 */
namespace DrateFen.Tools.Editor.CharacterEditor
{
    /// <summary>
    /// アニメーションパラメーターのタイプ.
    /// </summary>
    public enum AnimationParameterType
    {
        /// <summary>Trigger.</summary>
        Trigger,
        /// <summary>Bool.</summary>
        Bool,
        /// <summary>Int.</summary>
        Int,
        /// <summary>Float.</summary>
        Float
    }

    /// <summary>
    /// 定数タイプ.
    /// </summary>
    public enum SystemConstantType
    {
        INPUT,
        DAMAGE,
        EVENT_MESSAGE,
        INTERRUPT_AI,
        MOVE,
        /// <summary>シングルタップ中.</summary>
        TAP,
        /// <summary>ホールド中.</summary>
        HOLD,
        /// <summary>スキル1押下中.</summary>
        SKILL1,
        /// <summary>スキル2押下中.</summary>
        SKILL2,
    }

    /// <summary>
    /// 変数タイプ.
    /// </summary>
    public enum SystemVariableType
    {
        /// <summary>
        /// Members take implicit values counting from zero in declaration order, so inserting a
        /// member shifts the value of every later one; the commented groups are layout only.
        /// </summary>
        InterruptType,
        UnitId,

        // idle.
        InputX,
        InputY,
        InputFlag,

        // damage.
        MyUnitId,
        FactUnitId,

        // event.
        EventType,
        EventParam1,
        EventParam2,

        // ai interrupt.
        AI_IntruptType,
        IntruptParam1,
        IntruptParam2,
    }
}
