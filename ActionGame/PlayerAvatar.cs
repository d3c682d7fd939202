global using EPlayerAvatarID = ActionGame.PlayerAvatar.ID;

namespace ActionGame
{
    public static class PlayerAvatar
    {
        /// <summary>
        /// Actor.AvatarID values. Pots read None, Key1 and Star as what they hold; 8 is the heart
        /// costume SceneEventGetHeart gives the player.
        /// </summary>
        public enum ID
        {
            None = 0,
            Key1 = 1,
            Star = 2,
            Red = 8,
        }
    }
}
