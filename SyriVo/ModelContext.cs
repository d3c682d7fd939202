/*
 * Groups model nodes that load together from one content manager and draw with one skeleton and
 * camera, only while m_visibility is set.
 */
using System;
using System.Linq;
using LaSys;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SyriVo
{
	public class ModelContext
	{
		//モデルの有効
		public bool m_visibility;

		//モデルのデータ
		public SModelNode[] m_modelNode;

		public ModelContext()
		{
			m_visibility = true;
		}

		public void load(ContentManager manager)
		{
			for (int i = 0; i < m_modelNode.Count(); i++)
			{
				// Indexing the array changes the struct element in place, so the loaded model is
				// kept.
				m_modelNode[i].load(ref manager);
			}
		}

		public void draw(ref Skeleton skel, ref Matrix matView, ref Matrix matProj)
		{
			if (m_visibility == true)
			{
				for (int i = 0; i < m_modelNode.Count(); i++)
				{
					m_modelNode[i].draw(ref skel, ref matView, ref matProj);
				}
			}
		}


	}
}
