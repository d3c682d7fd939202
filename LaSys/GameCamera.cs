// SceneEventGetStar names GameCamera with no using LaSys.
global using GameCamera = LaSys.GameCamera;
using System;
using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A camera that follows TargetPos. For each status, the interest aims at m_offsetInt from
    /// the target and the position at m_offsetPos from that (turned by m_ofsAngH and m_ofsAngV
    /// degrees); each stays put while its aim moves within its play box (m_asobiInt,
    /// m_asobiPos), then eases after it, at SpeedUp while rising and SpeedDown otherwise. The
    /// view is kept inside StageBBox.
    /// </summary>
    public class GameCamera : InterpCamera
    {
        public enum EStatus
        {
            right,
            left,
            attack,
            lookUp,
            stage,
            Num,
        }

        public class StatusOfs
        {
            public FloatObj m_speedUp = new FloatObj(3);
            public FloatObj m_speedDown = new FloatObj(6);
            public Vector3Obj m_offsetPos;
            public Vector3Obj m_offsetInt;
            public Vector3Obj m_asobiPos = new Vector3Obj(new Vector3(2, 3, 0));
            public Vector3Obj m_asobiInt = new Vector3Obj(new Vector3(2, 3, 0));

            public StatusOfs(Vector3 offsetPos, Vector3 offsetInt)
            {
                m_offsetPos = new Vector3Obj(offsetPos);
                m_offsetInt = new Vector3Obj(offsetInt);
            }
        }

        public EStatus Status = EStatus.stage;
        public Vector3 TargetPos;
        public StatusOfs[] m_statusOfs =
        {
            new StatusOfs(new Vector3(0, 4, 40), new Vector3(8, 2, 0)),
            new StatusOfs(new Vector3(0, 4, 40), new Vector3(-8, 2, 0)),
            new StatusOfs(new Vector3(0, 3, 32), Vector3.Zero),
            new StatusOfs(new Vector3(0, 0, 40), new Vector3(0, 10, 0)),
            new StatusOfs(new Vector3(0, 4, 40), new Vector3(0, 2, 0)),
        };
        public FloatObj m_ofsAngH = new FloatObj(0);
        public FloatObj m_ofsAngV = new FloatObj(0);
        public BoundingBox StageBBox;
        public PlayerIndex PlayerIndex;
        /// <summary>
        /// Added to where the camera aims, as a player looks around.
        /// </summary>
        protected Vector3 m_look;
        Vector3 m_followInt;
        Vector3 m_followPos;
        bool m_snap = true;

        public GameCamera()
        {
            Fov = 60;
        }

        /// <summary>
        /// The next operate puts the camera straight on its aim.
        /// </summary>
        public virtual void reset()
        {
            Status = EStatus.stage;
            m_snap = true;
        }

        public virtual void operate(float elapsed)
        {
            StatusOfs ofs = m_statusOfs[(int)Status];
            Matrix turn = Matrix.CreateRotationX(MathHelper.ToRadians(-m_ofsAngV.Value)) * Matrix.CreateRotationY(MathHelper.ToRadians(m_ofsAngH.Value));
            Vector3 aimInt = TargetPos + ofs.m_offsetInt.Value + m_look;
            Vector3 aimPos = aimInt + Vector3.Transform(ofs.m_offsetPos.Value, turn);
            if (m_snap)
            {
                m_followInt = aimInt;
                m_followPos = aimPos;
                m_snap = false;
            }
            m_followInt = follow(m_followInt, aimInt, ofs.m_asobiInt.Value, ofs, elapsed);
            m_followPos = follow(m_followPos, aimPos, ofs.m_asobiPos.Value, ofs, elapsed);
            Vector3 shift = keep_in_box(StageBBox, m_followInt, (m_followPos - m_followInt).Length());
            move_to(m_followInt + shift, m_followPos + shift, elapsed);
        }

        static Vector3 follow(Vector3 cur, Vector3 aim, Vector3 asobi, StatusOfs ofs, float elapsed)
        {
            Vector3 to = aim - Vector3.Clamp(aim - cur, -asobi, asobi);
            float speed = to.Y > cur.Y ? ofs.m_speedUp.Value : ofs.m_speedDown.Value;
            return cur + (to - cur) * Math.Min(1, speed * elapsed);
        }
    }
}
