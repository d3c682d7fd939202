global using Sphere = Microsoft.Xna.Framework.BoundingSphere;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// An actor's collision: spheres (m_coli) in named groups for hits between actors, and sets
    /// of swept spheres (m_rayNormal, m_rayCrouch, m_rayYarare; m_ray is the one in use) that the
    /// stage map checks against its blocks.
    /// </summary>
    public class ActorCollision
    {
        public List<ColiBase> m_coli = new List<ColiBase>();
        public ColiRaySphere[] m_ray;
        public ColiRaySphere[] m_rayNormal;
        public ColiRaySphere[] m_rayCrouch;
        public ColiRaySphere[] m_rayYarare;
        List<ColiGroup> m_groups = new List<ColiGroup>();

        public void create(ColiActorData data, Skeleton skel)
        {
            m_coli.Clear();
            Dictionary<string, List<int>> groups = new Dictionary<string, List<int>>();
            Dictionary<string, List<ColiRaySphere>> rays = new Dictionary<string, List<ColiRaySphere>>();
            foreach (ColiActorData.Entry e in data.m_entries)
            {
                int index = -1;
                foreach (string name in e.m_names)
                {
                    if (name.StartsWith("ray_"))
                    {
                        ColiRaySphere ray = new ColiRaySphere();
                        ray.m_local = e.m_pos;
                        ray.m_radius = e.m_radius;
                        add(rays, name, ray);
                        continue;
                    }
                    if (index < 0)
                    {
                        index = m_coli.Count;
                        m_coli.Add(new ColiSphere(e.m_pos, e.m_radius));
                    }
                    add(groups, name, index);
                }
            }
            m_groups.Clear();
            foreach (KeyValuePair<string, List<int>> g in groups)
            {
                m_groups.Add(new ColiGroup(g.Key, g.Value.ToArray()));
            }
            m_rayNormal = rays.GetValueOrDefault("ray_normal")?.ToArray();
            m_rayCrouch = rays.GetValueOrDefault("ray_crouch")?.ToArray();
            m_rayYarare = rays.GetValueOrDefault("ray_yarare")?.ToArray();
            m_ray = m_rayNormal;
            if (m_rayNormal != null)
            {
                skel.Bounds = BoundingBox.CreateFromPoints(m_rayNormal.SelectMany(r => new[] { r.m_local - new Vector3(r.m_radius), r.m_local + new Vector3(r.m_radius) }));
            }
        }

        static void add<T>(Dictionary<string, List<T>> dic, string name, T item)
        {
            if (!dic.ContainsKey(name))
            {
                dic[name] = new List<T>();
            }
            dic[name].Add(item);
        }

        public ColiGroup find_group(string name)
        {
            return m_groups.Find(g => g.m_name == name);
        }

        /// <summary>
        /// Places every ray set at pos, not moving, and the spheres by mat.
        /// </summary>
        public void start(Vector3 pos, Matrix mat)
        {
            foreach (ColiRaySphere[] rays in new[] { m_rayNormal, m_rayCrouch, m_rayYarare })
            {
                place(rays, pos, pos, mat);
            }
            update_actor_collision(mat);
        }

        /// <summary>
        /// Sweeps the ray set in use from prevPos to pos, turned by mat.
        /// </summary>
        public void update_ray_collision(Vector3 prevPos, Vector3 pos, Matrix mat)
        {
            place(m_ray, prevPos, pos, mat);
        }

        static void place(ColiRaySphere[] rays, Vector3 prevPos, Vector3 pos, Matrix mat)
        {
            if (rays == null)
            {
                return;
            }
            foreach (ColiRaySphere ray in rays)
            {
                Vector3 ofs = Vector3.TransformNormal(ray.m_local, mat);
                ray.set_pos(prevPos + ofs, pos + ofs);
            }
        }

        public void update_actor_collision(Matrix mat)
        {
            foreach (ColiSphere s in m_coli)
            {
                s.CurrentPos = Vector3.Transform(s.m_local, mat);
            }
        }

        /// <summary>
        /// The deepest overlap between a sphere of mine and one of other's. plane faces from
        /// colB toward colA, through colB's surface; mtvSize is how deep they overlap.
        /// </summary>
        public bool hit_check(ActorCollision other, ColiGroup mine, ColiGroup others, out Plane plane, out ColiBase colA, out ColiBase colB, out float mtvSize)
        {
            plane = new Plane();
            colA = null;
            colB = null;
            mtvSize = 0;
            if (mine == null || others == null)
            {
                return false;
            }
            foreach (int i in mine.m_index)
            {
                ColiSphere a = (ColiSphere)m_coli[i];
                foreach (int j in others.m_index)
                {
                    ColiSphere b = (ColiSphere)other.m_coli[j];
                    Vector3 d = a.CurrentPos - b.CurrentPos;
                    float len = d.Length();
                    float depth = a.Radius + b.Radius - len;
                    if (depth > mtvSize)
                    {
                        Vector3 n = len > 0 ? d / len : Vector3.Up;
                        plane = new Plane(n, -Vector3.Dot(n, b.CurrentPos + n * b.Radius));
                        colA = a;
                        colB = b;
                        mtvSize = depth;
                    }
                }
            }
            return colA != null;
        }

        /// <summary>
        /// The same check, giving other's sphere that was hit in the world, and the push
        /// (plane normal times depth) that would part them.
        /// </summary>
        public bool hit_check(ActorCollision other, ColiGroup mine, ColiGroup others, out Plane plane, out Sphere worldSphere, out Vector3 addVel, out float hitTime)
        {
            ColiBase a, b;
            bool hit = hit_check(other, mine, others, out plane, out a, out b, out hitTime);
            ColiSphere s = b as ColiSphere;
            worldSphere = hit ? new Sphere(s.CurrentPos, s.Radius) : new Sphere();
            addVel = plane.Normal * hitTime;
            return hit;
        }
    }
}
