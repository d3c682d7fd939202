/*
 * Static slots holding the particle player and the model-effect player, so scene events such as
 * SceneEventRedDead can reach them; each stays null until assigned.
 */
namespace ActionGame
{
   public static class ParticleExecute
   {
      private static ParticlePlayer m_particlePlayer;
      public static ParticlePlayer ParticlePlayer
      {
         get { return m_particlePlayer; }
         set { m_particlePlayer = value; }
      }

      private static ModelEffectPlayer m_modelEffectPlayer;
      public static ModelEffectPlayer ModelEffectPlayer
      {
         get { return m_modelEffectPlayer; }
         set { m_modelEffectPlayer = value; }
      }
   }
}
