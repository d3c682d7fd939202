/*
 * Builds the editing windows for every shell of an actor and connects their buttons and values to
 * handlers that change shapes, shape categories, clusters, curve effectors and jiggle and cloth
 * settings. Each shell's window goes under a part window of an "AvatarSystem" window when one is
 * found, otherwise under a "ShellEdit" window, which is dropped again if it ends up empty.
 * Handlers reach their target by walking up the Parent chain of the clicked value and reading Tag
 * (LaShell, CE_Node, CE_Key, ShellCluster or a shape index) or by looking a shell up by window
 * name. Shape values and their option windows are laid out as adjacent pairs, and several handlers
 * depend on that order. Edits to shapes that share a CommonShape are applied to every shell with
 * the same CommonShape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using LaSys;
using static LaSys.WindowSys;

namespace ActionGame.Editor
{

	/// <summary>
	///  外殻エディタ
	/// </summary>
	public class ShellEditor
	{
		/// <summary>
		/// Actor whose ActorWindow, AttachContext shells and Skeleton are used by init and by every
		/// non-static handler; it is set only by the constructor.
		/// </summary>
		Actor m_actor;

		public ShellEditor(Actor actor)
		{
			m_actor = actor;

			// All windows are built here, so the actor's window tree and attached shells must
			// already be populated when the editor is constructed.
			init();		
		}

		/// <summary>
		///  初期化
		/// </summary>
		void init()
		{
			// May be null, in which case winAvatarPart stays null and every shell window is placed
			// under winShell.
			Window avatarEditor = m_actor.ActorWindow.find_window("AvatarSystem");

			Window winShell = m_actor.ActorWindow.add_window("ShellEdit");
			winShell.Head.Name = "外殻";

			// Display names for the shape values of the gai_face shell, matched by index: entry i
			// names "Shape" + i, so shapes past the end of this array keep their default names.
			string[] shapeNameList = new string[]
			{
				"なし",
				"顎の長さ",
				"耳の大きさ",
				"鼻の高さ",
				"目の前後",
				"頬の膨らみ",
				"顎の長さ",
				"顎の幅",
				"鼻の幅",
				"口の前後",
				"おでこ前後",
				"鼻上下",
				"目頭上下",
				"目下の上下",
				"目尻の上下",
				"頬の前後",
				"瞼の上下",
				"目頭の前後",
				"鼻の大きさ",
				"目頭ゆがみ",
				"顎の大きさ",
				"目頭前後２",
				"後頭部前後",
				"顔の横幅",
				"顎の太さ",
				"目下の前後",
			};

			// 全てのシェルを走査
			foreach (LaShell shell in m_actor.AttachContext.Shells)
			{
				// パーツごとにエディタを探す
				Window winAvatarPart = null;
				// Without the avatar editor no part lookup happens, so each shell falls through to
				// the ShellEdit window.
				if (avatarEditor != null)
				{
					// Face, head, mouth and teeth shells share the Face part window, the body
					// variants share Body, both hands share Hand, and any unlisted name goes to
					// Model; if find_window finds nothing, winAvatarPart is null and the else
					// branch below is used.
					switch (shell.Name)
					{
						case "gai_face":
						case "gai_head":
						case "gai_mouth":
						case "gai_sita":
						case "gai_tooth_1":
						case "gai_tooth_2":
							winAvatarPart = avatarEditor.find_window("Face");
							break;
						case "gai_girl_body":
						case "gai_beckii_body":
						case "gai_body":
							winAvatarPart = avatarEditor.find_window("Body");
							break;
						case "gai_te_l":
							winAvatarPart = avatarEditor.find_window("Hand");
							break;
						case "gai_te_r":
							winAvatarPart = avatarEditor.find_window("Hand");
							break;
						case "gai_hair":
							winAvatarPart = avatarEditor.find_window("Hair");
							break;
						default:
							winAvatarPart = avatarEditor.find_window("Model");
							break;
					}
				}

				// AvatarPartエディタが見つかった場合はそちらに追加
				Window winShellParam;
				if (winAvatarPart != null)
				{
					winShellParam = winAvatarPart.add_window(shell.Name);
				}
				else
				{
					winShellParam = winShell.add_window(shell.Name);
				}
				// The shell is stored in Tag so handlers can recover it from the window; other
				// handlers (such as modify_shape, attached next) instead look the shell up by the
				// window's name, which equals shell.Name.
				winShellParam.Tag = shell;

				// 編集
				winShellParam.EventModifyParam += modify_shape;
				winShellParam.add_button("SetReferencePos").EventModifyParam += push_button_set_reference_pose;
				winShellParam.add_value("Select", shell.m_select);
				winShellParam.add_value("AutoLinearShape", shell.AutoLinearShape);
				winShellParam.add_radio_button("Linear", shell.ShapeWeight.m_interpType, (int)EShapeInterp.Linear);
				winShellParam.add_radio_button("Weight", shell.ShapeWeight.m_interpType, (int)EShapeInterp.Weight);
				// LinearWeight ranges from 0 to one less than the number of weights, e.g. 4
				// weights give 0..3; add_shape raises this maximum when shapes are added.
				winShellParam.add_value("LinearWeight", shell.ShapeWeight.m_linearWeight, 0, shell.ShapeWeight.m_weight.Count() - 1);

				// The shell window itself is added first, so it is element 0 of
				// m_winShapeCategory; add_shape_option treats element 0 as the "no category"
				// target, and this list must be filled before the shape loop below creates option
				// windows.
				shell.m_winShapeCategory.Add(winShellParam);

				// 外殻のカテゴリメニュー作成
				if (shell.ShapeCategory != null && shell.ShapeCategory.Length > 0)
				{
					// A comma list such as "Expression,Looks" yields one sub-window per entry,
					// each given its own ShapeInsertPos marker and appended to m_winShapeCategory
					// after the shell window.
					string[] shapeCate = shell.ShapeCategory.Split(',');
					foreach (string cate in shapeCate)
					{
						Window winCate = winShellParam.add_window(cate);
						if (cate == "Expression") { winCate.Head.DisplayName = "表情"; }
						else if (cate == "Looks") { winCate.Head.DisplayName = "顔の形"; }
						// カテゴリの場合はシェイプ挿入場所を作る
						winCate.add_tag("ShapeInsertPos");
						// Only categories added before the shape loop get move buttons in each
						// shape's option window.
						shell.m_winShapeCategory.Add(winCate);
					}
				}

				// シェイプ表示名を設定するかどうか
				bool bSetShape = false;
				if (shell.Name == "gai_face")
				{
					bSetShape = true;
				}
				// シェイプ表示
				for (int i = 0; i < shell.ShapeWeight.m_weight.Count(); i++)
				{
					// The shape index is stored in the value's Tag; push_button_category and
					// push_button_remove_shape read it from the node directly in front of the
					// option window.
					var s = winShellParam.add_value("Shape" + i, shell.ShapeWeight.m_weight[i], -3, 3);
					s.Tag = i;
					if (bSetShape == true && i < shapeNameList.Length)
					{
						s.DisplayName = shapeNameList[i];
					}
					// The option window is added right after its value, keeping the value/option
					// pair adjacent as later handlers expect.
					add_shape_option(winShellParam, i, shell);
				}

				// This marker is placed after all initial shapes, so add_shape inserts new shapes
				// after the existing ones and before the buttons that follow.
				winShellParam.add_tag("ShapeInsertPos");
				var addButton = winShellParam.add_button("AddShape");
				addButton.DisplayName = "シェイプ追加";
				addButton.EventModifyParam += push_button_add_shape;

				var saveButton = winShellParam.add_button("Save");
				saveButton.DisplayName = "外殻セーブ";
				saveButton.EventModifyParam += push_button_save_shell;

				// クラスターリスト
				Window winClusterList = winShellParam.add_window("ClusterList");
				winClusterList.Head.DisplayName = "クラスタリスト";
				var addClusterButton = winClusterList.add_button("AddCluster");
				addClusterButton.DisplayName = "クラスタ追加";
				addClusterButton.EventModifyParam += push_button_add_cluster;
				// The AddCluster button is added before the cluster list is filled;
				// recreate_cluster_list clears and rebuilds the cluster sub-windows on every
				// change.
				recreate_cluster_list(shell, winClusterList);

				// カーブエフェクター
				if (shell.CurveEffector != null)
				{
					// Only a shell that already has an effector gets its window now; the
					// CreateCurveEff button below builds or rebuilds it later.
					create_curve_eff_window(winShellParam, shell);
				}
				var createCurveEffButton = winShellParam.add_button("CreateCurveEff");
				createCurveEffButton.EventModifyParam += push_button_create_curve_eff;

				// モーションブラー
				var createMoBlurButton = winShellParam.add_button("CreateMotionBlur");
				createMoBlurButton.EventModifyParam += push_button_create_motion_blur;
			}
			// If every shell found an avatar part window, ShellEdit has no children and is removed
			// by name.
			if (winShell.Children.Count == 0)
			{
				m_actor.ActorWindow.window -= winShell.Name;
			}
		}

		/// <summary>
		/// カーブエフェクターのウィンドウを作成
		/// </summary>
		public Window create_curve_eff_window(Window win, LaShell shell)
		{
			// Named "CurveEff" so push_button_create_curve_eff can remove the old window by name
			// before building a new one.
			Window winCurveEff = win.add_window("CurveEff");
			winCurveEff.Tag = shell.CurveEffector;
			winCurveEff.IsLoadable = false;

			// ポリゴン差分情報を作成
			var diffButton = winCurveEff.add_button("MakeDiffVertex");
			diffButton.EventModifyParam += push_button_make_diff_vertex;

			// エフェクター作成
			foreach (CE_Node node in shell.CurveEffector.Effectors)
			{
				// Each effector window is tagged with its CE_Node and named after it; handlers
				// find the node through Tag or, for Inverse, through this name.
				Window winEffector = winCurveEff.add_window(node.Name);
				winEffector.Tag = node;

				winEffector.add_value("Select", node.m_select);
				var syncButton = winEffector.add_button("SyncCluster");
				syncButton.EventModifyParam += push_button_sync_cluster;

				var localIdValue = winEffector.add_parent("LocalID", node.LocalID, m_actor.AttachContext, m_actor.Skeleton);
				localIdValue.EventModifyParam += modify_local_id;

				var refIdValue = winEffector.add_parent("ReferenceID", node.ReferenceID, m_actor.AttachContext, m_actor.Skeleton);
				refIdValue.EventModifyParam += modify_reference_id;

				// コントロールポイントのパラメータを表示
				int idCP = 0;
				// Control point parameters range from 0 to count + 1, e.g. 3 parameters give 0..4;
				// key parameters below use the same bound.
				float maxCPValue = node.ControlPointParameter.Length + 1f;
				foreach (FloatObj v in node.ControlPointParameter)
				{
					winEffector.add_value("CPParam" + idCP, v, 0, maxCPValue);
					idCP++;
				}

				// キー情報を表示
				foreach (CE_Key key in node.Keys)
				{
					var winKey = winEffector.add_window(key.Name);
					winKey.Tag = key;

					winKey.add_button("RemoveKey").EventModifyParam += push_button_remove_key;

					winKey.add_vector3("EffectorVector", key.m_effectorVector, new Vector3(-2), new Vector3(2));
					winKey.add_vector3("RefVector", key.m_refVector, new Vector3(-2), new Vector3(2));

					FloatObj[] param = key.ControlPointParam;
					int i = 0;
					foreach (FloatObj cp in param)
					{
						winKey.add_value("Param" + i, cp, 0, 1 + param.Length);
						i++;
					}
				}

				// Each name becomes a "Set <name>" button whose Tag holds the name;
				// push_button_add_override_key uses it as the key name.
				string[] overrideType = new string[]{
				"def", "yoko", "mae", "usiro", "usi_yo", "mae_yok", "mae_ue", "yok_ue",
				"yok_ue_mae", "uchi", "uchi_mae", "sita", "ue"};

				foreach (string type in overrideType)
				{
					var addOverrideButton = winEffector.add_button("Set " + type);
					addOverrideButton.EventModifyParam += push_button_add_override_key;
					addOverrideButton.Tag = type;
				}

				winEffector.add_button("Inverse").EventModifyParam += push_button_curve_eff_inverse;
			}
			return winCurveEff;
		}

		/// <summary>
		/// モーションブラーのウィンドウを作成
		/// </summary>
		private Window create_motion_blur_window(Window win, LaShell shell)
		{
			// Only an empty "MotionBlur" window is created; the shell argument is not read.
			Window winMotionBlur = win.add_window("MotionBlur");
			return winMotionBlur;
		}

		// エフェクターとクラスタを同期
		private void push_button_sync_cluster(object sender, EventArgs e)
		{
			// Parent chain: SyncCluster button, effector window (CE_Node), CurveEff window, shell
			// window (LaShell).
			Value emitter = sender as Value;
			Window winCPnt = emitter.Parent;
			CE_Node node = winCPnt.Tag as CE_Node;
			Window winEffList = winCPnt.Parent;
			Window winShell = winEffList.Parent;

			// 外殻を更新
			LaShell shell = winShell.Tag as LaShell;
			// クラスタを取得
			ShellCluster clus = shell.find_cluster(node.Name);
			// The effector is rebuilt from the vertices of the cluster with the same name as the
			// node, so the effector and cluster names must match.
			node.create(m_actor.Skeleton, shell.get_run_vertex(clus).ToArray(), node.Name);
			// The shell is rebuilt with the first attachment's patch so the resynchronised
			// effector takes effect.
			m_actor.AttachContext.update_shell(m_actor.AttachContext.m_aAttach[0].m_pPatch, m_actor.Skeleton, 0, ConstructionHistory.SK_SET_MODEL_AND_WORLD_MAT, true);
		}
		/// <summary>
		/// キーを消去
		/// </summary>
		private void push_button_remove_key(object sender, EventArgs e)
		{
			Value emitter = sender as Value;
			Window winCKey = emitter.Parent;
			CE_Key key = winCKey.Tag as CE_Key;

			Window winCNode = winCKey.Parent;
			CE_Node curveEffectorNode = winCNode.Tag as CE_Node;

			// The key is removed from the node and its window from the effector window, keeping
			// data and UI in step.
			curveEffectorNode.Keys.Remove(key);
			winCNode.node -= winCKey;
		}
		/// <summary>
		/// Rebuilds the shell with the first attachment's patch; used by the MakeDiffVertex button.
		/// </summary>
		private void push_button_make_diff_vertex(object sender, EventArgs e)
		{
			// 外殻を更新
			m_actor.AttachContext.update_shell(m_actor.AttachContext.m_aAttach[0].m_pPatch, m_actor.Skeleton, 0, ConstructionHistory.SK_SET_MODEL_AND_WORLD_MAT, true);
		}
		/// <summary>
		/// 上書きキーを追加
		/// </summary>
		private void push_button_add_override_key(object sender, EventArgs e)
		{
			// Sender is either a "Set <name>" button or, from push_button_create_curve_eff, the
			// "Set def" value passed directly; in both cases its Parent is the effector window.
			Value emitter = (Value)sender;
			Window winCNode = emitter.Parent;

			string keyName = emitter.Tag as string;

			CE_Node curveEffectorNode = winCNode.Tag as CE_Node;

			// 上書きキーを取得or作る
			CE_Key key = curveEffectorNode.find_key(keyName);
			// A missing key is created and given a window with its vectors and parameters; an
			// existing key is reused without adding a window.
			if (key == null)
			{
				key = curveEffectorNode.add_key(keyName);

				Window winKey = winCNode.add_window(key.Name);
				winKey.add_vector3("EffectorVector", key.m_effectorVector, new Vector3(-2), new Vector3(2));
				winKey.add_vector3("RefVector", key.m_refVector, new Vector3(-2), new Vector3(2));
				FloatObj[] param = key.ControlPointParam;
				int i = 0;
				foreach (FloatObj cp in param)
				{
					winKey.add_value("Param" + i, cp, 0, 1 + param.Length);
					i++;
				}
			}

			// The reference vector is taken from the current skeleton pose each time the button is
			// pressed, so pressing it again overwrites the earlier vector.
			key.RefVector = curveEffectorNode.get_ref_vector(m_actor.Skeleton, false);
		}
		/// <summary>
		/// 参照IDの設定
		/// </summary>
		private void modify_local_id(object sender, EventArgs e)
		{
			Value localID = sender as Value;
			Window win = localID.Parent;
			CE_Node node = win.Tag as CE_Node;

			// The new ID is written to the node before the shell is rebuilt, so the rebuild sees
			// it.
			node.LocalID = (int)localID.m_value;

			// 外殻を更新
			m_actor.AttachContext.update_shell(null, m_actor.Skeleton, 0, ConstructionHistory.SK_SET_MODEL_AND_WORLD_MAT, true);
		}
		/// <summary>
		/// 参照IDの設定
		/// </summary>
		private void modify_reference_id(object sender, EventArgs e)
		{
			Value reference = sender as Value;
			Window win = reference.Parent;
			CE_Node node = win.Tag as CE_Node;

			node.ReferenceID = (int)reference.m_value;
			// 外殻を更新
			m_actor.AttachContext.update_shell(null, m_actor.Skeleton, 0, ConstructionHistory.SK_SET_MODEL_AND_WORLD_MAT, true);
		}
		/// <summary>
		/// カーブエフェクタを作成
		/// </summary>
		private void push_button_create_curve_eff(object sender, EventArgs e)
		{
			Value button = (Value)sender;
			Window winShell = button.Parent;
			// The existing CurveEff window is removed first so repeated presses replace it instead
			// of adding another.
			winShell.window -= "CurveEff";
			LaShell shell = winShell.Tag as LaShell;
			if (shell != null)
			{
				// The effector is created on the shell before its window, since
				// create_curve_eff_window reads shell.CurveEffector.
				shell.create_curve_eff(m_actor.Skeleton);
				Window winCurveEff = create_curve_eff_window(winShell, shell);

				// クリックが切れているようなので
				foreach (Window win in winCurveEff.Children)
				{
					// For each effector window the "Set def" button's handler is called directly,
					// giving every new effector a "def" key.
					Value def = win.find_node("Set def") as Value;
					if (def != null)
					{
						push_button_add_override_key(def, EventArgs.Empty);
					}
				}
			}
		}
		/// <summary>
		/// モーションブラーを作成
		/// </summary>
		private void push_button_create_motion_blur(object sender, EventArgs e)
		{
			Value button = (Value)sender;
			Window winShell = button.Parent;
			// Any earlier MotionBlur window is removed so a press leaves one window.
			winShell.window -= "MotionBlur";
			LaShell shell = winShell.Tag as LaShell;
			if (shell != null)
			{
				create_motion_blur_window(winShell, shell);
			}
		}

		/// <summary>
		/// 参照ポーズの設定
		/// </summary>
		private void push_button_set_reference_pose(object sender, EventArgs e)
		{
			Value button = sender as Value;
			Window winShellParam = button.Parent;
			// The shell is found by the window name, which init sets to shell.Name; nothing is
			// done when no shell matches.
			LaShell shell = m_actor.AttachContext.find_shell(winShellParam.Name);
			if (shell != null)
			{
				shell.reference_pose = m_actor.Skeleton;
			}
		}
		/// <summary>
		/// Sender is the window whose values changed (a shell window or a shape option window); the
		/// shell is looked up by that window's name, and update_shell runs only when it matches.
		/// </summary>
		public void modify_shape(object o, EventArgs e)
		{
			Window windowShellParam = o as Window;
			LaShell shell = m_actor.AttachContext.find_shell(windowShellParam.Name);
			if (shell != null)
			{
				m_actor.AttachContext.update_shell(null, m_actor.Skeleton, 0, ConstructionHistory.SK_SET_MODEL_AND_WORLD_MAT, true);
			}
		}

		/// <summary>
		/// シェイプのオプション
		/// </summary>
		public Window add_shape_option(Window win, int shapeID, LaShell shell)
		{
			// Named "Shape" + index + "option", e.g. "Shape2option"; move_category and
			// remove_shape find it by this name.
			Window winShapeOption = win.add_window("Shape" + shapeID + "option");
			winShapeOption.Tag = shell;

			// 消去
			winShapeOption.add_button("Remove").EventModifyParam += push_button_remove_shape;

			// 眼球の状態
			if (shell.EyeParamInclude == true)
			{
				// m_eyeParam is indexed by shape index, so it needs an entry for shapeID whenever
				// EyeParamInclude is true.
				ShellEyeParam param = shell.m_eyeParam[shapeID];
				winShapeOption.add_value("EyeScale", param.m_eyeScale, -10, 10).DisplayName = "眼球大きさ";
				winShapeOption.add_vector3("EyePos", param.m_eyePos, new Vector3(-1), new Vector3(1)).DisplayName = "眼球位置";
				winShapeOption.EventModifyParam += modify_shape;
			}

			// 選択したシェイプをカテゴリに移動する
			if (shell.m_winShapeCategory != null)
			{
				// One move button per category window: element 0 gives a "NoCategory" button
				// tagged with win, every other category a button tagged with that category window
				// and labelled from its display name.
				foreach (Window category in shell.m_winShapeCategory)
				{
					if (category == shell.m_winShapeCategory[0])
					{
						var button = winShapeOption.add_button("NoCategory");
						button.Tag = win;
						button.DisplayName = "カテゴリ無しへ";
						button.EventModifyParam += push_button_category;
					}
					else
					{
						var cButton = winShapeOption.add_button(category.Name);
						cButton.Tag = category;
						cButton.DisplayName = category.Head.DisplayName + "へ";
						cButton.EventModifyParam += push_button_category;
					}
				}
			}

			return winShapeOption;
		}
		/// <summary>
		/// シェイプの移動
		/// </summary>
		private void move_category(int idCate, int shapeID, LaShell shell)
		{
			// 移動
			if (idCate < shell.ShapeCategoryWindows.Count)
			{
				// Index past the end of ShapeCategoryWindows leaves every shape where it is.
				Window winTo = shell.ShapeCategoryWindows[idCate];

				// Every category window other than the target that holds both the value and the
				// option for shapeID has them moved: the value to the target's ShapeInsertPos
				// index and the option just after it, so the pair stays adjacent ahead of the
				// marker.
				foreach (Window category in shell.ShapeCategoryWindows)
				{
					var s = category.find_node("Shape" + shapeID);
					var sOpt = category.find_node("Shape" + shapeID + "option");
					// 探した場所がカテゴリじゃなければ
					if (s != null && sOpt != null && category != winTo)
					{
						var insertNode = winTo.find_node("ShapeInsertPos");
						int pos = winTo.get_node_id(insertNode);
						s.move(winTo, pos);
						sOpt.move(winTo, pos+1);
					}
				}
			}
		}
		/// <summary>
		/// Moves the shape whose option window was clicked into the category window held in the
		/// button's Tag.
		/// </summary>
		private void push_button_category(object sender, EventArgs e)
		{
			Value emitter = sender as Value;
			Window winCategory = emitter.Tag as Window;
			Window winOpt = emitter.Parent;
			LaShell shell = winOpt.Tag as LaShell;
			// The shape value is the node just before the option window, so its Tag gives the
			// shape index.
			var sNode = winOpt.Parent.Nodes[winOpt.id - 1];
			int shapeID = (int)sNode.Tag;

			// Linear search for the target window; if it is not in ShapeCategoryWindows, idCate
			// ends equal to Count and no move happens.
			int idCate = 0;
			for (; idCate < shell.ShapeCategoryWindows.Count; idCate++)
			{
				if (winCategory == shell.ShapeCategoryWindows[idCate])
				{
					break;
				}
			}

			if (shell.CommonShape != null)
			{
				foreach (LaShell s in m_actor.AttachContext.Shells)
				{
					// Every shell that shares the CommonShape is moved, keeping category layouts
					// aligned across those shells.
					if (shell.CommonShape == s.CommonShape && idCate < shell.ShapeCategoryWindows.Count)
					{
						move_category(idCate, shapeID, s);
					}
				}
			}
			else 
			{
				if (idCate < shell.ShapeCategoryWindows.Count)
				{
					move_category(idCate, shapeID, shell);
				}
			}
		}

		/// <summary>
		/// シェイプ追加
		/// </summary>
		public void add_shape(LaShell shell)
		{
			// m_actor.add_shape must add the shape and its weight first: the new index is the last
			// shape's, e.g. 5 shapes after adding give "Shape4", and the value binds to the last
			// weight.
			Window win = shell.ShapeNoCategoryWindow;
			m_actor.add_shape(shell);
			int shapeIndex = shell.m_shape.Count - 1;

			// The marker position is read before the new nodes are added; the value is moved to it
			// and the option window to the next slot, keeping the pair adjacent and ahead of the
			// marker.
			int pos = win.find_value("ShapeInsertPos").id;

			// 新しいシェイプ
			var val = win.add_value("Shape" + shapeIndex, shell.ShapeWeight.m_weight.Last(), -3, 3);
			val.Tag = shapeIndex;
			val.move(pos);

			// シェイプオプション
			Window option = add_shape_option(win, shapeIndex, shell);
			option.move(pos + 1);

			// リニアウエイトの最大値を修正
			Value linearWeight = win.find_value("LinearWeight");
			// Keeps LinearWeight's maximum at shape count − 1, the same range init sets.
			linearWeight.m_max = shell.m_shape.Count - 1f;
		}

		/// <summary>
		/// シェイプ追加
		/// </summary>
		public void push_button_add_shape(object o, EventArgs e)
		{
			Value emitter = (Value)o;
			Window winShell = emitter.Parent;
			LaShell shell = m_actor.AttachContext.find_shell(winShell.Name);
			if (shell != null)
			{
				// With a CommonShape, every shell sharing it, the clicked one included, gets the
				// new shape so shape indices stay aligned across them.
				if (shell.CommonShape != null)
				{
					foreach (LaShell s in m_actor.AttachContext.Shells)
					{
						if (shell.CommonShape == s.CommonShape)
						{
							add_shape(s);
						}
					}
				}
				else
				{
					add_shape(shell);
				}
			}
		}

		/// <summary>
		/// クラスタ追加
		/// </summary>
		public void push_button_add_cluster(object o, EventArgs e)
		{
			Value emitter = o as Value;
			Window winClusterList = emitter.Parent;
			Window winShellParam = winClusterList.Parent;
			LaShell shell = m_actor.AttachContext.find_shell(winShellParam.Name);
			if (shell != null)
			{
				// Takes the first unused number: with cluster1 and cluster2 present this adds
				// cluster3, and with cluster1 and cluster3 present it adds cluster2.
				string clusterName = "cluster";
				int id = 1;
				while (shell.find_cluster(clusterName + id) != null)
				{
					id++;
				}
				shell.add_cluster(clusterName + id);
				recreate_cluster_list(shell, winClusterList);
			}
		}
		/// <summary>
		/// クラスタの選択
		/// </summary>
		public void push_button_select_cluster(object o, EventArgs e)
		{
			Value emitter = o as Value;
			Window winCluster = emitter.Parent;
			Window winClusterList = winCluster.Parent;
			Window winShellParam = winClusterList.Parent;

			LaShell shell = m_actor.AttachContext.find_shell(winShellParam.Name);
			if (shell != null)
			{
				ShellCluster cluster = shell.find_cluster(winCluster.Name);
				if (cluster != null)
				{
					// Replaces the shell's vertex selection with the cluster's vertex indices.
					shell.m_selectVert = cluster.m_index.ToArray();
				}
			}
		}
		/// <summary>
		/// クラスタの消去
		/// </summary>
		public void push_button_remove_cluster(object o, EventArgs e)
		{
			Value emitter = o as Value;
			Window winCluster = emitter.Parent;
			Window winClusterList = winCluster.Parent;
			Window winShellParam = winClusterList.Parent;

			LaShell shell = m_actor.AttachContext.find_shell(winShellParam.Name);
			if (shell != null)
			{
				ShellCluster cluster = shell.find_cluster(winCluster.Name);
				if (cluster != null)
				{
					// After removal the list is rebuilt so the cluster's window disappears.
					shell.cluster -= cluster;
					recreate_cluster_list(shell, winClusterList);
				}
			}
		}
		/// <summary>
		///  クラスタの頂点を外殻に焼き付け
		/// </summary>
		public void push_button_override_cluster(object o, EventArgs e)
		{
			Value emitter = o as Value;
			Window winCluster = emitter.Parent;
			Window winClusterList = winCluster.Parent;
			Window winShellParam = winClusterList.Parent;

			LaShell shell = m_actor.AttachContext.find_shell(winShellParam.Name);
			if (shell != null)
			{
				ShellCluster cluster = shell.find_cluster(winCluster.Name);
				if (cluster != null)
				{
					shell.override_cluster(cluster);
					recreate_cluster_list(shell, winClusterList);
				}
			}
		}
		/// <summary>
		/// クラスタリストを再作成
		/// </summary>
		public void recreate_cluster_list(LaShell shell, Window winClusterList)
		{
			// Existing cluster windows are cleared first so a rebuild after add, remove or
			// override shows the current clusters only once.
			winClusterList.remove_all_window();

			// クラスタ表示
			foreach (ShellCluster clus in shell.Clusters)
			{
				// Each window is named after its cluster for find_cluster lookups and tagged with
				// it for the jiggle and cloth handlers.
				var clusWin = winClusterList.add_window(clus.Name);
				clusWin.Tag = clus;
				{
					var button = clusWin.add_button("Select");
					button.EventModifyParam += push_button_select_cluster;
				}
				{
					var button = clusWin.add_button("Override");
					button.EventModifyParam += push_button_override_cluster;
				}
				{
					var button = clusWin.add_button("Remove");
					button.EventModifyParam += push_button_remove_cluster;
				}
				{
					var button = clusWin.add_button("SetPuruPuru");
					button.EventModifyParam += push_button_purupuru_cluster;
				}
				{
					var button = clusWin.add_button("SetCloth");
					button.EventModifyParam += push_button_cloth_cluster;
				}
			}
		}
		/// <summary>
		///  ぷるぷるを追加
		/// </summary>
		public void push_button_purupuru_cluster(object o, EventArgs e)
		{
			Value emitter = o as Value;
			Window wincluster = emitter.Parent;

			ShellCluster cluster = wincluster.Tag as ShellCluster;

			// Cluster window, then ClusterList window, then the shell window whose Tag holds the
			// LaShell.
			Window winShellParam = wincluster.Parent.Parent;
			LaShell shell = winShellParam.Tag as LaShell;
			if (shell != null)
			{
				// Replaces any earlier jiggle settings on this cluster, and their window, with a
				// freshly initialised one.
				cluster.m_puru = new ShellPuruPuru();
				cluster.m_puru.init(shell, cluster);
				wincluster.window -= "PuruPuru";

				make_purupuru_window(wincluster, cluster);
			}
		}
		/// <summary>
		/// ぷるぷるウィンドウの作成
		/// </summary>
		static public Window make_purupuru_window(Window win, ShellCluster clus)
		{
			// Tagged with the ShellPuruPuru so Reset can reach it; Remove reaches the cluster
			// through the parent window's Tag.
			Window winPuruPuru = win.add_window("PuruPuru");
			winPuruPuru.Tag = clus.m_puru;
			{
				var value = winPuruPuru.add_button("Reset");
				value.EventModifyParam += push_button_reset_purupuru;
			}
			{
				var value = winPuruPuru.add_button("Remove");
				value.EventModifyParam += push_button_remove_purupuru;
			}
			{
				winPuruPuru.add_value("Influence", clus.m_puru.m_influence, 0, 2000).DisplayName = "動きの影響";
			}
			{
				winPuruPuru.add_value("AmplitudeH", clus.m_puru.m_amplitudeH, 0, 2).DisplayName = "振幅横";
			}
			{
				winPuruPuru.add_value("AmplitudeV", clus.m_puru.m_amplitudeV, 0, 2).DisplayName = "振幅縦";
			}
			{
				winPuruPuru.add_value("Spring", clus.m_puru.m_spring, 0, 1000).DisplayName = "振幅速度";
			}
			{
				winPuruPuru.add_value("Attenuation", clus.m_puru.m_attenuation, 0, 10).DisplayName = "減衰";
			}			
			{
				winPuruPuru.add_value("MaxSpeed", clus.m_puru.m_maxSpeed, 0, 100).DisplayName = "最大速度";
			}
			{
				winPuruPuru.add_value("MaxDeform", clus.m_puru.m_maxDeform, 0, 2).DisplayName = "最大変形量";
			}

			return winPuruPuru;
		}

		/// <summary>
		/// Resets the jiggle object stored in the parent PuruPuru window's Tag.
		/// </summary>
		static public void push_button_reset_purupuru(object o, EventArgs e)
		{
			Value emitter = o as Value;
			Window winPuruPuru = emitter.Parent;
			var puru = winPuruPuru.Tag as ShellPuruPuru;
			puru.reset();
		}

		static public void push_button_remove_purupuru(object o, EventArgs e)
		{
			Value emitter = o as Value;
			Window winPuruPuru = emitter.Parent;
			var winCluster = winPuruPuru.Parent;
			var cluster = winCluster.Tag as ShellCluster;
			// Clears the jiggle settings and removes their window from the cluster window, keeping
			// data and UI in step.
			cluster.m_puru = null;
			winCluster.node -= winPuruPuru;
		}
		/// <summary>
		///  クロスを追加
		/// </summary>
		public void push_button_cloth_cluster(object o, EventArgs e)
		{
			Value emitter = o as Value;
			Window wincluster = emitter.Parent;

			ShellCluster cluster = wincluster.Tag as ShellCluster;

			Window winShellParam = wincluster.Parent.Parent;
			LaShell shell = winShellParam.Tag as LaShell;
			if (shell != null)
			{
				// Any earlier cloth settings and their window are replaced by a freshly
				// initialised ShellCloth, as for jiggle.
				cluster.m_cloth = new ShellCloth();
				cluster.m_cloth.init(shell, cluster);
				wincluster.window -= "Cloth";

				make_cloth_window(wincluster, cluster);
			}
		}
		/// <summary>
		/// クロスウィンドウの作成
		/// </summary>
		static public Window make_cloth_window(Window win, ShellCluster clus)
		{
			Window winCloth = win.add_window("Cloth");
			winCloth.Tag = clus.m_cloth;
			{
				var value = winCloth.add_button("Reset");
				value.EventModifyParam += push_button_reset_cloth;
			}
			{
				var value = winCloth.add_button("Remove");
				value.EventModifyParam += push_button_remove_cloth;
			}
			{
				winCloth.add_value("Influence", clus.m_cloth.m_influence, 0, 500).DisplayName = "動きの影響";
			}
			{
				winCloth.add_value("AmplitudeH", clus.m_cloth.m_amplitudeH, 0, 2).DisplayName = "振幅横";
			}
			{
				winCloth.add_value("AmplitudeV", clus.m_cloth.m_amplitudeV, 0, 2).DisplayName = "振幅縦";
			}
			{
				winCloth.add_value("Spring", clus.m_cloth.m_spring, 0, 1000).DisplayName = "振幅速度";
			}
			{
				winCloth.add_value("Attenuation", clus.m_cloth.m_attenuation, 0, 10).DisplayName = "減衰";
			}
			{
				winCloth.add_value("MaxSpeed", clus.m_cloth.m_maxSpeed, 0, 100).DisplayName = "最大速度";
			}

			return winCloth;
		}

		/// <summary>
		/// Resets the cloth object stored in the parent Cloth window's Tag.
		/// </summary>
		static public void push_button_reset_cloth(object o, EventArgs e)
		{
			Value emitter = o as Value;
			Window winCloth = emitter.Parent;
			var cloth =  winCloth.Tag as ShellCloth;
			cloth.reset();
		}

		/// <summary>
		/// Clears the cloth settings and removes their window from the cluster window.
		/// </summary>
		static public void push_button_remove_cloth(object o, EventArgs e)
		{
			Value emitter = o as Value;
			Window winCloth = emitter.Parent;
			Window winCluster = winCloth.Parent;
			var cluster = winCluster.Tag as ShellCluster;
			cluster.m_cloth = null;
			winCluster.node -= winCloth;
		}

		/// <summary>
		///  シェイプ消去
		/// </summary>
		public void remove_shape(LaShell shell, int shapeID)
		{
			// The shape is removed from the shell's data first, then its value and option window
			// from every category window, and finally higher-numbered shapes are renamed down.
			shell.shape -= shapeID;

			foreach (var category in shell.ShapeCategoryWindows)
			{
				var s = category.find_node("Shape" + shapeID);
				if (s != null)
				{
					category.node -= s;
				}
				var sOpt = category.find_node("Shape" + shapeID + "option");
				if (sOpt != null)
				{
					category.node -= sOpt;
				}
			}

			// 消した値よりも番号が大きい場合は、すべて番号をデクリメント
			for (int i=0; i<shell.m_shape.Count; i++)
			{
				// For each i at or above the removed index, "Shape" + (i + 1) is renamed to
				// "Shape" + i. E.g. removing shape 1 of 4 leaves 3 shapes: i=1 renames Shape2 to
				// Shape1, i=2 renames Shape3 to Shape2; ascending order means each new name is
				// already free.
				if (shapeID <= i)
				{
					string nameVal = "Shape" + (i + 1);

					foreach (var category in shell.m_winShapeCategory)
					{
						var val = category.find_value(nameVal);
						if (val != null)
						{
							// i番目のノードを取得
							int pos = category.get_node_id(val);
							category.Nodes[pos].Name = "Shape" + i;
							category.Nodes[pos].Tag = i;
							// The option window is taken as the node right after the value,
							// relying on the value/option pair staying adjacent.
							var opt = category.Nodes[pos+1] as Window;
							opt.Name = "Shape" + i + "option";
							opt.Head.Name = "Shape" + i + "option";
							break;
						}
					}
				}
			}
		}
		/// <summary>
		///  シェイプ消去
		/// </summary>
		public void push_button_remove_shape(object o, EventArgs e)
		{
			Value emitter = (Value)o;
			Window winShapeParam = emitter.Parent;
			if (winShapeParam != null)
			{
				Window winShell = winShapeParam.Parent;
				// The clicked option window's index; the shape value sits one node before it.
				int optionPos = winShell.get_node_id(winShapeParam);
				int shapeWindowID = optionPos - 1;

				LaShell shell = winShapeParam.Tag as LaShell;
				if (shell != null)
				{
					// The shape index comes from the value's Tag, and the removal only runs when
					// it is below the shell's shape count.
					int shapeID = (int)winShell.Nodes[shapeWindowID].Tag;
					if (shell.m_shape.Count > shapeID)
					{
						// 共通する部分をすべて消す
						if (shell.CommonShape != null)
						{
							foreach (LaShell s in m_actor.AttachContext.Shells)
							{
								if (shell.CommonShape == s.CommonShape)
								{
									remove_shape(s, shapeID);
								}
							}
							// After each sharing shell drops the shape, the matching weight is
							// taken out of the common shape's weight list as well.
							shell.CommonShape.ShapeWeight.m_weight.Remove(shell.CommonShape.ShapeWeight.m_weight[shapeID]);
						}
						else
						{
							remove_shape(shell, shapeID);
						}
					}
				}
			}
		}
		/// <summary>
		///  シェイプの置き換え
		/// </summary>
		public void push_button_replace_shape(object o, EventArgs e)
		{
			Value emitter = (Value)o;
			Window winShapeParam = emitter.Parent;
			if (winShapeParam != null)
			{
				Window winShell = winShapeParam.Parent;
				var posOffset = winShell.get_node_id(winShapeParam);
				LaShell shell = m_actor.AttachContext.find_shell(winShell.Name);
				if (shell != null)
				{
					// Shape index derived from the option window's position, e.g. position 9 gives
					// (9 − 5) / 2 = 2; replace_shape runs only if that index is below the shape
					// count.
					int shapeID = (posOffset - 5) / 2;
					if (shell.m_shape.Count > shapeID)
					{
						shell.replace_shape(shapeID);
					}
				}
			}
		}
		public void push_button_curve_eff_inverse(object o, EventArgs e)
		{
			Value emitter = o as Value;
			Window winEffector = emitter.Parent;
			Window winCurveEff = winEffector.Parent;
			Window winShell = winCurveEff.Parent;
			LaShell shell = m_actor.AttachContext.find_shell(winShell.Name);

			// Both the shell and the effector node are found by the names of their windows.
			CE_Node node = shell.CurveEffector.find_node(winEffector.Name);
			if (node != null)
			{
				node.inverse_run_vertex();
			}
		}
		public void push_button_curve_eff_save(object o, EventArgs e)
		{
		}
		/// <summary>
		///  外殻のセーブ
		/// </summary>
		public void push_button_save_shell(object o, EventArgs e)
		{
			Value emitter = o as Value;
			Window winShell = emitter.Parent;
			LaShell shell = m_actor.AttachContext.find_shell(winShell.Name);

			if (shell != null)
			{
				if (shell.CommonShape != null)
				{
					foreach (LaShell s in m_actor.AttachContext.Shells)
					{
						if (shell.CommonShape == s.CommonShape)
						{
							// Files go under "../../../Content/" + FolderName + "/shell/", e.g.
							// shell gai_face writes gai_face.ctg, gai_face.xsi, gai_face_ew.ew
							// and, when it has an effector, gai_face_ce.ce; every shell sharing
							// the CommonShape is saved.
							s.save_category_date("../../../Content/" + m_actor.AttachContext.FolderName + "/shell/" + s.Name + ".ctg");
							s.save_shell("../../../Content/" + m_actor.AttachContext.FolderName + "/shell/" + s.Name + ".xsi");
							s.save_envl("../../../Content/" + m_actor.AttachContext.FolderName + "/shell/" + s.Name + "_ew.ew", m_actor.Skeleton);
							if (s.CurveEffector != null)
							{
								s.CurveEffector.save("../../../Content/" + m_actor.AttachContext.FolderName + "/shell/" + s.Name + "_ce.ce", m_actor.Skeleton);
							}
						}
					}
				}
				else
				{
					// Without a CommonShape only this shell is saved, writing .xsi, _ew.ew and,
					// when present, _ce.ce, but no .ctg category file.
					shell.save_shell("../../../Content/" + m_actor.AttachContext.FolderName + "/shell/" + shell.Name + ".xsi");
					shell.save_envl("../../../Content/" + m_actor.AttachContext.FolderName + "/shell/" + shell.Name + "_ew.ew", m_actor.Skeleton);
					if (shell.CurveEffector != null)
					{
						shell.CurveEffector.save("../../../Content/" + m_actor.AttachContext.FolderName + "/shell/" + shell.Name + "_ce.ce", m_actor.Skeleton);
					}
				}
			}
		}
	}
}
