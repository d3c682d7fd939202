/*
 * Keeps a list of bone offsets and, in update_skeleton, adds each one scaled by Weight to its
 * bone's local translation.
 */
using System.Collections.Generic;
using LaSys;
using Microsoft.Xna.Framework;

namespace ActionGame.Editor
{
	/// <summary>
	/// ポーズオフセット（ポーズ修正値）を保持
	/// </summary>
	public class PoseOffset
	{
		/// <summary>
		/// オフセット情報
		/// </summary>
		public class OffsetData
		{
			/// <summary>ボーンID</summary>
			public int m_skelID;
			/// <summary>オフセット</summary>
			public Vector3 m_ofs;

			/// <summary>
			/// コンストラクタ
			/// </summary>
			/// <param name="id"></param>
			/// <param name="ofs"></param>
			public OffsetData(int id, Vector3 ofs)
			{
				m_skelID = id;
				m_ofs = ofs;
			}
		}

		public List<OffsetData> m_ofsData = new List<OffsetData>();
		public float Weight = 0;

		public PoseOffset()
		{
		}

		public void add_offset(int skelID, Vector3 ofs)
		{
			m_ofsData.Add(new OffsetData(skelID, ofs));
		}
		public void update_skeleton(Skeleton skel)
		{
			for (int i = 0; i < m_ofsData.Count; i++)
			{
				OffsetData data = m_ofsData[i];
				// With Weight 0.5 an offset of (0,2,0) moves the bone up by 1; an ID repeated in
				// the list applies twice.
				skel.Nodes[data.m_skelID].m_matLocal.Translation += data.m_ofs * Weight;
			}
		}

	}
}
