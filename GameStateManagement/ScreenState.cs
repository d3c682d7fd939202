/*
 * Enumerates four screen states: transitioning on, active, transitioning off and hidden.
 */
namespace GameStateManagement
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden
    }
}
