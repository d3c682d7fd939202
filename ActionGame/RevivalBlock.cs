/*
 * Holds up to 128 block revivals waiting on the scene's stage map. add queues a map cell index,
 * and update ages each entry. After 10 seconds an Air cell becomes Temporary, with a sound and an
 * effect, but only once no visible actor's yarare spheres touch it; 0.48 s later it becomes a
 * solid Block. If the cell holds anything else, the entry is dropped. A Time below zero marks a
 * free slot.
 */
using Microsoft.Xna.Framework;
using LaSys;

namespace ActionGame
{
    public class RevivalBlock
    {
        const int MAX_REVIVAL = 128;
        const float RevivalTime = 10.0f;
        Scene Scene;
        struct SBlock
        {
            public int UniqueID;
            public float Time;
        }

        /// <summary>
        /// Slots are reused in place: Time -1 means free, and 0 or more counts seconds since add.
        /// </summary>
        SBlock[] m_blocks = new SBlock[MAX_REVIVAL];

        public RevivalBlock(Scene s)
        {
            Scene = s;
            for (int i = 0; i < MAX_REVIVAL; i++)
            {
                m_blocks[i].Time = -1.0f;
            }
        }

        public void clear()
        {
            for (int i = 0; i < MAX_REVIVAL; i++)
            {
                m_blocks[i].Time = -1.0f;
            }
        }

        /// <summary>
        /// Takes the first free slot, but if a free slot already holds the same id, that one is
        /// reused instead. A full table drops the request without notice, and an id that is already
        /// being timed gets a second slot.
        /// </summary>
        public void add(int id)
        {
            for (int i = 0; i < MAX_REVIVAL; i++)
            {
                if (m_blocks[i].Time < 0.0f)
                {
                    for (int num = 0; num < MAX_REVIVAL; num++)
                    {
                        if (m_blocks[num].UniqueID == id && m_blocks[num].Time < 0.0f)
                        {
                            m_blocks[num].Time = 0.0f;
                            return;
                        }
                    }

                    m_blocks[i].UniqueID = id;
                    m_blocks[i].Time = 0.0f;
                    return;
                }
            }
        }

        public void update(float elapsed)
        {
            StageMapDrawable map = Scene.StageMap;
            for (int i = 0; i < MAX_REVIVAL; i++)
            {
                if (m_blocks[i].Time >= 0.0f)
                {
                    m_blocks[i].Time += elapsed;
                    if (m_blocks[i].Time > RevivalTime)
                    {
                        // UniqueID indexes Map directly, so it is the cell's flat index.
                        int num = map.Map[m_blocks[i].UniqueID];
                        if (num == (int)Block.ID.Air)
                        {
                            // While an actor overlaps the cell, the entry stays past 10 s and is
                            // tried again each update until the cell is clear.
                            if (check_nobody(m_blocks[i].UniqueID))
                            {
                                GameSound.PlayCue(SoundTrack.MakeBlock01);

                                ModelEffect.ModelEffectNode effect = ParticleExecute.ModelEffectPlayer.get_effect(ModelEffectPlayer.EffectID.CreateRenga);
                                if (effect != null)
                                {
                                    Vector3 pos = map.get_position(m_blocks[i].UniqueID);
                                    effect.AddParticle(pos, Vector3.Zero);
                                }

                                // Block.ID.Temporary is a transitional state; resetting Time to
                                // RevivalTime starts the 0.48 s wait before it becomes a solid Block.
                                map.set_revival(m_blocks[i].UniqueID, (int)Block.ID.Temporary);
                                m_blocks[i].Time = RevivalTime;
                            }
                        }
                        else if (num == (int)Block.ID.Temporary)
                        {
                            // The slot is freed once the cell is solid.
                            if (m_blocks[i].Time >= 10.48f)
                            {
                                map.set_revival(m_blocks[i].UniqueID, (int)Block.ID.Block);
                                map.ModifyInstanceDrawPart = true;
                                m_blocks[i].Time = -1.0f;
                            }
                        }
                        else
                        {
                            // A cell that has been filled in the meantime, or is already a Block,
                            // ends the revival.
                            m_blocks[i].Time = -1.0f;
                        }
                    }
                }
            }
        }

        public bool check_nobody(int uniqueID)
        {
            StageMapDrawable map = Scene.StageMap;
            Vector3 pos = map.get_position(uniqueID);
            BoundingBox bbox;
            // Uses a 5-unit cube around the cell. Only visible actors' yarare spheres can block
            // it; actors without that group, and shapes that aren't spheres, never do.
            bbox.Min = pos - Vector3.One * 2.5f;
            bbox.Max = pos + Vector3.One * 2.5f;
            foreach (Actor act in Scene.Actors)
            {
                if (act.Visibility)
                {
                    Matrix mtx = act.Matrix;
                    ColiGroup group = act.Collision.find_group("yarare");
                    if (group != null)
                    {
                        foreach (int i in group.m_index)
                        {
                            ColiSphere cSphere = act.Collision.m_coli[i] as ColiSphere;
                            if (cSphere != null)
                            {
                                if (bbox.Intersects(cSphere.get_bounding_sphere(ref mtx)))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }
    }
}
