/*
 * Builds a debug window for tuning one ParticleSystem's settings while the game runs. init copies
 * the current settings into editable value objects and binds them to value controls, colour
 * pickers, a texture field and two radio-button groups for blend modes. It wires each window's
 * modify event to modify_particle_editor, which writes every value back into the settings and
 * reloads the effect, so edits show at once. A Play100 button scatters 100 particles around the
 * scene's active actor to preview the result. init must run before any handler fires, because both
 * handlers read m_particleSystem.
 */
using System;
using static LaSys.WindowSys;
using Microsoft.Xna.Framework;
using LaSys;
using LaSys.Particle;

namespace ActionGame.Editor
{
    public class ParticleEditor
    {
        /// <summary>
        /// Supplies the active actor whose position centres the Play100 preview.
        /// </summary>
        Scene m_scene;
        /// <summary>
        /// Set by init; modify_particle_editor uses it without a null check, so init must come
        /// first.
        /// </summary>
        ParticleSystem m_particleSystem;
        /// <summary>
        /// Entry returned by add_texture; its m_value is read back as the texture name.
        /// </summary>
        Value m_valTexture;
        /// <summary>
        /// These starting values are overwritten in init with the system's current settings before
        /// the window shows them.
        /// </summary>
        ColorObj m_minColor = new ColorObj();
        ColorObj m_maxColor = new ColorObj();
        /// <summary>
        /// Duration is kept in seconds as a float, while the settings hold a TimeSpan.
        /// </summary>
        FloatObj m_duration = new FloatObj(1.0f);
        FloatObj m_durationRandomness = new FloatObj(1.0f);
        FloatObj m_emitterVelocitySensitivity = new FloatObj(1.0f);
        Vector3Obj m_gravity = new Vector3Obj(new Vector3(0.0f));
        FloatObj m_endVelocity = new FloatObj(1.0f);
        FloatObj m_minRotateSpeed = new FloatObj(0.0f);
        FloatObj m_maxRotateSpeed = new FloatObj(0.0f);
        FloatObj m_minStartSize = new FloatObj(100.0f);
        FloatObj m_maxStartSize = new FloatObj(100.0f);
        FloatObj m_minEndSize = new FloatObj(100.0f);
        FloatObj m_maxEndSize = new FloatObj(100.0f);
        /// <summary>
        /// Blend modes are stored as ints so each radio button in a group can write its own enum
        /// value into one shared IntObj.
        /// </summary>
        IntObj m_sourceBlend = new IntObj((int)Microsoft.Xna.Framework.Graphics.Blend.SourceAlpha);
        IntObj m_destBlend = new IntObj((int)Microsoft.Xna.Framework.Graphics.Blend.One);

        /// <summary>
        /// Only stores the scene; the window is built later by init.
        /// </summary>
        public ParticleEditor(Scene scene)
        {
            m_scene = scene;
        }
        /// <summary>
        /// Pulls every setting into the value objects first, so the controls open showing the
        /// current values, then builds the window around them.
        /// </summary>
        public void init(ParticleSystem particleSystem)
        {
            m_particleSystem = particleSystem;
            ParticleSettings settings = m_particleSystem.settings;

            m_minColor.Value = settings.MinColor;
            m_maxColor.Value = settings.MaxColor;
            // Converts milliseconds to seconds, for example 1500 ms becomes 1.5.
            // modify_particle_editor converts back with TimeSpan.FromSeconds.
            m_duration.Value = 0.001f * (float)settings.Duration.TotalMilliseconds;
            m_durationRandomness.Value = settings.DurationRandomness;
            m_emitterVelocitySensitivity.Value = settings.EmitterVelocitySensitivity;
            m_gravity.Value = settings.Gravity;
            m_endVelocity.Value = settings.EndVelocity;
            m_minRotateSpeed.Value = settings.MinRotateSpeed;
            m_maxRotateSpeed.Value = settings.MaxRotateSpeed;
            m_minStartSize.Value = settings.MinStartSize;
            m_maxStartSize.Value = settings.MaxStartSize;
            m_minEndSize.Value = settings.MinEndSize;
            m_maxEndSize.Value = settings.MaxEndSize;
            m_sourceBlend.Value = (int)settings.SourceBlend;
            m_destBlend.Value = (int)settings.DestinationBlend;

            Window wnd = Root.add_window("ParticleEditor");

            // Any change to a control in this window calls modify_particle_editor.
            wnd.EventModifyParam += new ModifyParamHandler(modify_particle_editor);
            wnd.add_color("MinColor", m_minColor);
            wnd.add_color("MaxColor", m_maxColor);
            // The two numbers after each object are passed as the lower and upper limits for that
            // control.
            wnd.add_value("Duration", m_duration, 0.0f, 10.0f);
            wnd.add_value("DurationRandomness", m_durationRandomness, -10.0f, 10.0f);
            wnd.add_value("EmitterVelocitySensitivity", m_emitterVelocitySensitivity, 0.0f, 10.0f);
            wnd.add_vector3("Gravity", m_gravity, -10.0f * Vector3.One, 10.0f * Vector3.One);
            wnd.add_value("EndVelocity", m_endVelocity, -10.0f, 10.0f);
            wnd.add_value("MinRotateSpeed", m_minRotateSpeed, -10.0f, 10.0f);
            wnd.add_value("MaxRotateSpeed", m_maxRotateSpeed, -10.0f, 10.0f);
            wnd.add_value("MinStartSize", m_minStartSize, 0.0f, 10.0f);
            wnd.add_value("MaxStartSize", m_maxStartSize, 0.0f, 10.0f);
            wnd.add_value("MinEndSize", m_minEndSize, 0.0f, 100.0f);
            wnd.add_value("MaxEndSize", m_maxEndSize, 0.0f, 100.0f);
            // The current texture name is passed as the starting value. The returned Value is kept
            // so the handler can read the edited name.
            m_valTexture = wnd.add_texture("Texture", settings.TextureName);
            // Each blend group is a child window that subscribes the same handler, so picking a
            // radio button also rewrites the settings and reloads.
            Window wndSB = wnd.add_window("SourceBlend");
            wndSB.EventModifyParam += new ModifyParamHandler(modify_particle_editor);
            wndSB.add_radio_button("Zero", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.Zero);
            wndSB.add_radio_button("One", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.One);
            wndSB.add_radio_button("SourceColor", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.SourceColor);
            wndSB.add_radio_button("InverseSourceColor", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.InverseSourceColor);
            wndSB.add_radio_button("SourceAlpha", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.SourceAlpha);
            wndSB.add_radio_button("InverseSourceAlpha", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.InverseSourceAlpha);
            wndSB.add_radio_button("DestinationAlpha", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.DestinationAlpha);
            wndSB.add_radio_button("InverseDestinationAlpha", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.InverseDestinationAlpha);
            wndSB.add_radio_button("DestinationColor", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.DestinationColor);
            wndSB.add_radio_button("InverseDestinationColor", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.InverseDestinationColor);
            wndSB.add_radio_button("SourceAlphaSaturation", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.SourceAlphaSaturation);
            // BothSourceAlpha and BothInverseSourceAlpha write the same values as SourceAlpha and
            // InverseSourceAlpha.
            wndSB.add_radio_button("BothSourceAlpha", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.SourceAlpha);
            wndSB.add_radio_button("BothInverseSourceAlpha", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.InverseSourceAlpha);
            wndSB.add_radio_button("BlendFactor", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.BlendFactor);
            wndSB.add_radio_button("InverseBlendFactor", m_sourceBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.InverseBlendFactor);
            Window wndDB = wnd.add_window("DestinationBlend");
            wndDB.EventModifyParam += new ModifyParamHandler(modify_particle_editor);
            wndDB.add_radio_button("Zero", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.Zero);
            wndDB.add_radio_button("One", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.One);
            wndDB.add_radio_button("SourceColor", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.SourceColor);
            wndDB.add_radio_button("InverseSourceColor", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.InverseSourceColor);
            wndDB.add_radio_button("SourceAlpha", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.SourceAlpha);
            wndDB.add_radio_button("InverseSourceAlpha", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.InverseSourceAlpha);
            wndDB.add_radio_button("DestinationAlpha", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.DestinationAlpha);
            wndDB.add_radio_button("InverseDestinationAlpha", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.InverseDestinationAlpha);
            wndDB.add_radio_button("DestinationColor", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.DestinationColor);
            wndDB.add_radio_button("InverseDestinationColor", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.InverseDestinationColor);
            wndDB.add_radio_button("SourceAlphaSaturation", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.SourceAlphaSaturation);
            // As in the source group, these two buttons share values with SourceAlpha and
            // InverseSourceAlpha.
            wndDB.add_radio_button("BothSourceAlpha", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.SourceAlpha);
            wndDB.add_radio_button("BothInverseSourceAlpha", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.InverseSourceAlpha);
            wndDB.add_radio_button("BlendFactor", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.BlendFactor);
            wndDB.add_radio_button("InverseBlendFactor", m_destBlend, (int)Microsoft.Xna.Framework.Graphics.Blend.InverseBlendFactor);

            // The button's modify event serves as its press.
            Button butP = wnd.add_button("Play100");
            butP.EventModifyParam += new ModifyParamHandler(push_button_play_100);
        }

        /// <summary>
        /// Spawns 100 particles, each at a random point in a 5-unit cube centred on the active
        /// actor, with zero velocity.
        /// </summary>
        void push_button_play_100(object sender, EventArgs e)
        {
            Actor actor = m_scene.ActiveActor;
            Vector3 pos = actor.Position;

            ParticleSystem ps = m_particleSystem;
            // Without init, m_particleSystem is null and nothing is spawned.
            if(ps != null)
            {
                // Each axis gets an offset of 5 times r minus 2.5, with r in [0,1), so the offset
                // falls in [-2.5, 2.5). For example, r = 0.2 gives -1.5.
                Vector3 range = Vector3.One * 5f;
                Vector3 rangeH = range / 2f;
                // Uses the shared random source from LaGraphic, not a new generator.
                Random random = LaGraphic.random;
                for (int i = 0; i < 100; ++i)
                {
                    Vector3 pos2 = pos;
                    pos2.X += range.X * (float)random.NextDouble() - rangeH.X;
                    pos2.Y += range.Y * (float)random.NextDouble() - rangeH.Y;
                    pos2.Z += range.Z * (float)random.NextDouble() - rangeH.Z;
                    ps.AddParticle(pos2, Vector3.Zero);
                }

            }
        }

        /// <summary>
        /// Writes every edited value back into the settings, whichever control changed, then
        /// rebuilds the effect.
        /// </summary>
        void modify_particle_editor(object sender, EventArgs e)
        {
            m_particleSystem.settings.MinColor = m_minColor.Value;
            m_particleSystem.settings.MaxColor = m_maxColor.Value;
            m_particleSystem.settings.Duration = TimeSpan.FromSeconds(m_duration.Value);
            m_particleSystem.settings.DurationRandomness = m_durationRandomness.Value;
            m_particleSystem.settings.EmitterVelocitySensitivity = m_emitterVelocitySensitivity.Value;
            m_particleSystem.settings.Gravity = m_gravity.Value;
            m_particleSystem.settings.EndVelocity = m_endVelocity.Value;
            m_particleSystem.settings.MinRotateSpeed = m_minRotateSpeed.Value;
            m_particleSystem.settings.MaxRotateSpeed = m_maxRotateSpeed.Value;
            m_particleSystem.settings.MinStartSize = m_minStartSize.Value;
            m_particleSystem.settings.MaxStartSize = m_maxStartSize.Value;
            m_particleSystem.settings.MinEndSize = m_minEndSize.Value;
            m_particleSystem.settings.MaxEndSize = m_maxEndSize.Value;
            // Turns the stored int back into a Blend value.
            m_particleSystem.settings.SourceBlend = (Microsoft.Xna.Framework.Graphics.Blend)m_sourceBlend.Value;
            m_particleSystem.settings.DestinationBlend = (Microsoft.Xna.Framework.Graphics.Blend)m_destBlend.Value;
            // The texture entry's value is cast to string.
            m_particleSystem.settings.TextureName = (string)m_valTexture.m_value;

            // Called last, so the reload sees every updated field.
            m_particleSystem.LoadParticleEffect();
        }

    }
}
