/*
 * A struct tying one model asset to a skeleton bone. Load fetches the model. Draw places it at the
 * bone's global matrix, optionally scaled by one axis of another bone's local position divided by
 * a default scale, and then draws every mesh with the given view and projection.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using LaSys;

namespace SyriVo
{
	public struct SModelNode
	{
		private string m_modelFile;
		private Model m_model;

		private int m_skelID;
		private int m_scaleID;
		private LaSys.EXYZ m_scaleXYZ;
		private float m_defScale;

		public SModelNode(string fileName, LaSkeleton.SKELETON_INDEX index)
		{
			m_modelFile = fileName;
			m_model = null;

			m_skelID = (int)index;
			// A value of -1 turns scaling off in draw.
			m_scaleID = -1;
			m_scaleXYZ = 0;
			m_defScale = 1.0f;
		}

		public SModelNode(string fileName, LaSkeleton.SKELETON_INDEX index, LaSkeleton.SKELETON_INDEX indexScale, EXYZ axis, float defScale)
		{
			m_modelFile = fileName;
			m_model = null;

			m_skelID = (int)index;
			m_scaleID = (int)indexScale;
			m_scaleXYZ = axis;
			m_defScale = defScale;
		}

		public void load(ref ContentManager manager)
		{
			m_model = manager.Load<Model>(m_modelFile);
		}

		public void draw(ref Skeleton skel, ref Matrix matView, ref Matrix matProj)
		{
			Matrix mworld = skel.get_global_matrix(m_skelID);

			// Before load runs, m_model is null and nothing is drawn.
			if (m_model != null)
			{
				if (m_scaleID >= 0)
				{
					switch (m_scaleXYZ)
					{
						case LaSys.EXYZ.X:
							// For example, a local x of 3 with m_defScale 1.5 scales by 2.
							MatrixUtil.apply_scale(ref mworld, skel.get_local_posx(m_scaleID) / m_defScale);
							break;
						case LaSys.EXYZ.Y:
							MatrixUtil.apply_scale(ref mworld, skel.get_local_posy(m_scaleID) / m_defScale);
							break;
						case LaSys.EXYZ.Z:
							MatrixUtil.apply_scale(ref mworld, skel.get_local_posz(m_scaleID) / m_defScale);
							break;
					}
				}

				foreach (ModelMesh mesh in m_model.Meshes)
				{
					// Each effect must be a BasicEffect, because the foreach casts it.
					foreach (BasicEffect effect in mesh.Effects)
					{
						effect.EnableDefaultLighting();
						effect.World = mworld;
						effect.View = matView;
						effect.Projection = matProj;
					}
					mesh.Draw();
				}
			}
		}
	}
}
