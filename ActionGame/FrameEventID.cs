/*
 * Names the kinds of frame event in motion data; actions are asked about them by number, as in
 * check((int)FrameEventID.BREAK_STONE, frame). Each alias shares the number of the name it is set
 * to, so a check cannot tell the two apart.
 */
namespace ActionGame
{
    /// <summary>
    /// Values are implicit from zero, so appending keeps existing numbers stable while inserting
    /// shifts them.
    /// </summary>
    public enum FrameEventID
    {
        CREATE_STONE,
        BREAK_STONE,
        /// <summary>
        /// An alias takes the same value and the next name continues from it, so aliases add no
        /// numbers: CREATE_STONE is 0, BREAK_STONE 1, BREAK_STONE_BACK 2.
        /// </summary>
        EscapteFrameEnable = BREAK_STONE,
        BREAK_STONE_BACK,
        CancelSubAction = BREAK_STONE_BACK,
        KICK_STONE,
        LowEscapteFrameEnable = KICK_STONE,
        LOD_HIT_UP,
        EscapteFrameDisable = LOD_HIT_UP,
        JUMP_SLOW_DOWN,
        SuperArmor = JUMP_SLOW_DOWN,
        FREEZE_VELOCITY,
        AttackFrameEnable = FREEZE_VELOCITY,
        ATTACK,
        MUTEKI,
        CancelSubActionDisable = MUTEKI,
        MUTEKI_HIT,
        GROUND_FRAME,
        RedDead = GROUND_FRAME,
        FOOT_L,
        FOOT_R,
        SOUND,
        AIR,
        StopMotion = AIR,
        BODY_BRAKE_BLOCK,
        Muteki = BODY_BRAKE_BLOCK,
        YARARE,
        AttackFrameDisable = YARARE,
        CROUCH,
        Crouching = CROUCH,
        JUMP,
        JUMP_MOVE,
        FLASH_LOD,
        CancelFrameDisable = FLASH_LOD,
        FOWORD_VELOCITY,
        UP_VELOCITY,
        HOMING,
        DownsideCapture = HOMING,
        TRACK_EFFECT,
        CancelFrameEnable = TRACK_EFFECT,
        SET_VELOCITY,
        WEAPON_SHAPE
    }
}
