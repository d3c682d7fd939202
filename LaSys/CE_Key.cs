using Microsoft.Xna.Framework;

namespace LaSys
{
    /// <summary>
    /// A pose key of a curve effector: the effector's offset and the reference vector it applies at.
    /// </summary>
    public class CE_Key
    {
        public string Name;
        public Vector3Obj m_effectorVector = new Vector3Obj(Vector3.Zero);
        public Vector3Obj m_refVector = new Vector3Obj(Vector3.Zero);
        public FloatObj[] ControlPointParam;

        public CE_Key(string name, int controlPointNum)
        {
            Name = name;
            ControlPointParam = new FloatObj[controlPointNum];
            for (int i = 0; i < controlPointNum; i++) ControlPointParam[i] = new FloatObj(i + 1);
        }

        public Vector3 RefVector
        {
            set { m_refVector.Value = value; }
        }
    }
}
