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
        BREAK_STONE_BACK,
        KICK_STONE,
        LOD_HIT_UP,
        JUMP_SLOW_DOWN,
        FREEZE_VELOCITY,
        ATTACK,
        MUTEKI,
        MUTEKI_HIT,
        GROUND_FRAME,
        FOOT_L,
        FOOT_R,
        SOUND,
        AIR,
        BODY_BRAKE_BLOCK,
        YARARE,
        CROUCH,
        JUMP,
        JUMP_MOVE,
        FLASH_LOD,
        FOWORD_VELOCITY,
        UP_VELOCITY,
        HOMING,
        TRACK_EFFECT,
        SET_VELOCITY,
        WEAPON_SHAPE
    }
}
