using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A record of an attach to base shells, with the shells' current surface (the patch).
    /// </summary>
    public class AtAttach
    {
        public class Patch
        {
            public Vector3[] m_avecShell = new Vector3[0];
            public Vector3[] m_avecDepth = new Vector3[0];
            public Vector3[] m_avecTangent = new Vector3[0];
        }

        public Patch m_pPatch = new Patch();
        List<LaShell> m_shells;

        public AtAttach(List<LaShell> shells)
        {
            m_shells = new List<LaShell>(shells);
            update_patch();
        }

        /// <summary>
        /// Gathers the shells' skinned vertices, their depth directions (outward from each shell's
        /// centre) and tangents (around the vertical) into the patch.
        /// </summary>
        public void update_patch()
        {
            var pos = new List<Vector3>();
            var depth = new List<Vector3>();
            var tangent = new List<Vector3>();
            foreach (var shell in m_shells)
            {
                Vector3 c = Vector3.Zero;
                foreach (var v in shell.m_runVertex) c += v;
                if (shell.m_runVertex.Length > 0) c /= shell.m_runVertex.Length;
                foreach (var v in shell.m_runVertex)
                {
                    Vector3 d = v - c;
                    d = d == Vector3.Zero ? Vector3.Up : Vector3.Normalize(d);
                    Vector3 t = Vector3.Cross(Vector3.Up, d);
                    pos.Add(v);
                    depth.Add(d);
                    tangent.Add(t == Vector3.Zero ? Vector3.UnitX : Vector3.Normalize(t));
                }
            }
            m_pPatch.m_avecShell = pos.ToArray();
            m_pPatch.m_avecDepth = depth.ToArray();
            m_pPatch.m_avecTangent = tangent.ToArray();
        }
    }
}
