namespace ActionGame
{
    /// <summary>
    /// Values are implicit and ordered, so inserting a member shifts every later number; keep the
    /// six-slot groups aligned for index arithmetic.
    /// </summary>
    public enum ACTION_COMMAND
    {
        /// <summary>
        /// AC_FIRST and AC_NONE share zero, so a zero-initialised command reads as both.
        /// </summary>
        AC_FIRST = 0,
        AC_NONE = 0,
        AC_COM_D,
        AC_COM_U,
        AC_COM_0,
        AC_COM_1,
        AC_COM_2,
        AC_COM_3,
        AC_COM_4,
        AC_COM_5,
        AC_COM_0_D,
        AC_COM_1_D,
        AC_COM_2_D,
        AC_COM_3_D,
        AC_COM_4_D,
        AC_COM_5_D,
        AC_COM_0_U,
        AC_COM_1_U,
        AC_COM_2_U,
        AC_COM_3_U,
        AC_COM_4_U,
        AC_COM_5_U,
        AC_COM_HOLD_0,
        AC_COM_HOLD_1,
        AC_COM_HOLD_2,
        AC_COM_HOLD_3,
        AC_COM_HOLD_4,
        AC_COM_HOLD_5,
        AC_COM_RELEASE_0,
        AC_COM_RELEASE_1,
        AC_COM_RELEASE_2,
        AC_COM_RELEASE_3,
        AC_COM_RELEASE_4,
        AC_COM_RELEASE_5,
        AC_COM_RELEASE_0_U,
        AC_COM_RELEASE_1_U,
        AC_COM_RELEASE_2_U,
        AC_COM_RELEASE_3_U,
        AC_COM_RELEASE_4_U,
        AC_COM_RELEASE_5_U,
        AC_GROUNDING,
        AC_AIR,
        AC_GETUP,
        AC_GETUP_180
    }
}
