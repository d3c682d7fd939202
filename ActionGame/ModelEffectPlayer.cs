/*
 * Owns the model effects as a list whose index order must match EffectID, so get_effect(id)
 * returns the effect created for that id. init_particle creates and loads every effect with the
 * starting camera. update_particle advances each effect and then points it at the scene's active
 * camera, draw_particle draws them, and clear calls Clear on each one.
 */
using System.Collections.Generic;
using LaSys.ModelEffect;
using LaSys;
using Microsoft.Xna.Framework.Content;

namespace ActionGame
{
   public class ModelEffectPlayer
   {
      private List<ModelEffectNode> m_listEffect = new List<ModelEffectNode>();

      /// <summary>
      /// PS_DECIDE shares the value 7 with AppearKey, so both return the same effect, and BrakeStar
      /// continues from 8; BreakOneUp is 11, the last of the 12 list slots.
      /// </summary>
      public enum EffectID
      {
         BreakBlock = 0,
         CreateBlock,
         CreateRenga,

         BreakPot,
         BrakeHako,
         BreakRock,
         BrakeJaki,
         AppearKey,
         PS_DECIDE = AppearKey,
         BrakeStar,

         BreakHeart,
         BreakDokuro,

         BreakOneUp,
      };

      /// <summary>
      /// The list is empty until init_particle runs, so calling this earlier throws
      /// ArgumentOutOfRangeException.
      /// </summary>
      public ModelEffectNode get_effect(EffectID id) { return m_listEffect[(int)id]; }
      public void clear()
      {
         for (int i = 0; i < m_listEffect.Count; ++i) {
            m_listEffect[i].Clear();
         }
      }

      private ModelEffectNode m_brakeBlockEffect;
      private ModelEffectNode m_createBlockEffect;
      private ModelEffectNode m_createRengaEffect;
      private ModelEffectNode m_brakePotEffect;
      private ModelEffectNode m_brakeHakoEffect;
      private ModelEffectNode m_breakRockEffect;
      private ModelEffectNode m_brakeJakiEffect;
      private ModelEffectNode m_appearKeyEffect;
      private ModelEffectNode m_brakeStarEffect;

      private ModelEffectNode m_breakHeartEffect;
      private ModelEffectNode m_breakDokuroEffect;
      private ModelEffectNode m_breakOneUpEffect;

      public void init_particle(ContentManager Content, Camera cam)
      {
         // Several ids share the ModelEffectBreakBlock type, and AppearKey shares
         // ModelEffectCreateBlock, but each id gets its own instance.
         m_brakeBlockEffect = new ModelEffectBreakBlock(Content);
         m_createBlockEffect = new ModelEffectCreateBlock(Content);
         m_createRengaEffect = new ModelEffectCreateRenga(Content);

         m_brakePotEffect = new ModelEffectBreakBlock(Content);
         m_brakeHakoEffect = new ModelEffectBreakBlock(Content);

         m_breakRockEffect = new ModelEffectBreakBlock(Content);
         m_brakeJakiEffect = new ModelEffectBreakBlock(Content);

         m_appearKeyEffect = new ModelEffectCreateBlock(Content);
         m_brakeStarEffect = new ModelEffectBreakBlock(Content);

         m_breakHeartEffect = new ModelEffectBreakBlock(Content);
         m_breakDokuroEffect = new ModelEffectBreakBlock(Content);

         m_breakOneUpEffect = new ModelEffectBreakBlock(Content);

         // The add order alone ties each effect to its EffectID value; inserting or reordering
         // here without matching the enum makes get_effect return the wrong effect.
         m_listEffect.Add(m_brakeBlockEffect);
         m_listEffect.Add(m_createBlockEffect);
         m_listEffect.Add(m_createRengaEffect);

         m_listEffect.Add(m_brakePotEffect);
         m_listEffect.Add(m_brakeHakoEffect);

         m_listEffect.Add(m_breakRockEffect);
         m_listEffect.Add(m_brakeJakiEffect);

         m_listEffect.Add(m_appearKeyEffect);
         m_listEffect.Add(m_brakeStarEffect);

         m_listEffect.Add(m_breakHeartEffect);
         m_listEffect.Add(m_breakDokuroEffect);

         m_listEffect.Add(m_breakOneUpEffect);

         for (int i = 0; i < m_listEffect.Count; ++i) {
            m_listEffect[i].Initialize();
            m_listEffect[i].LoadParticleEffect();
            m_listEffect[i].LoadContent();
            m_listEffect[i].SetCamera(cam);
         }
      }

      public void update_particle(float elapsed, Scene scene)
      {
         for (int i = 0; i < m_listEffect.Count; ++i) {
            m_listEffect[i].Update(elapsed);
         }

         // This runs after Update, so the camera set here is the one the next draw_particle call
         // uses.
         foreach (var effect in m_listEffect) {
            effect.SetCamera(scene.ActiveCamera);
         }
      }

      public void draw_particle(float elapsed)
      {
         for (int i = 0; i < m_listEffect.Count; ++i) {
            m_listEffect[i].Draw(elapsed);
         }
      }
   }
}
