/*
 * Numbers action flags from zero, so DOWN_AO and its alias PoolOK both equal 3.
 */
namespace ActionGame
{
    public enum ActionFlag
    {
        STEP_F,
        STEP_B,
        TURN_DISABLE,
        DOWN_AO,
        PoolOK = DOWN_AO,
        TURN_180,
        MaliceTimerOK = TURN_180,
        DEAD,
        DeadOK = DEAD,
        FOWORD_ATTACK,
        WandOK = FOWORD_ATTACK
    }
}
