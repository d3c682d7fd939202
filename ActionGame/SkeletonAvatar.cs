/*
 * Adds head, eye, hat and two extra scaled bones to the base skeleton brush. init_skeleton appends
 * them after the base bones and records their indices in m_boneID. Each calc_skeleton call first
 * runs the base bone computation. It then builds each added bone's global matrix by multiplying
 * its local matrix by an already computed parent, in chain order. Along the way it mixes in the
 * eye trim values from m_eyeTrn, the two FloatObj scales and the GaiFace shape weights. Gaze
 * rotations from update_eye_target are applied before the offset and child passes finish the tree.
 */
using LaSys;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using System;


namespace ActionGame
{
	/// <summary>
	/// Matrices use the row-vector convention, so local * parentGlobal gives a bone's global matrix
	/// and the left factor acts first.
	/// </summary>
	public class SkeletonAvatar : LaSkeletonBrush
	{

		//==============================================================

		/// <summary>骨インデックス</summary>
		private enum AvatarBoneID
		{
			biCHeadA,
			biJHeadA,
			biEHeadA,
			biCEyeA,
			biJEyeA,
			biEEyeA,
			biCEyeL,
			biJEyeL,
			biCEyeR,
			biJEyeR,
			biDEyeA,
			biDEyeB,
			biOEyeL,
			biOEyeR,
			biDHatA,
			biJTeLScl,
			biJTeRScl,
			/// <summary>
			/// Equals the number of added bones (17) and sizes m_boneID; the entries must stay in
			/// the same order as s_SkeletonAvatarInitData.
			/// </summary>
			biMax
		};

		//==============================================================

		/// <summary>骨ID格納バッファ</summary>
		private int[] m_boneID = new int[(int)AvatarBoneID.biMax];
        
		/// <summary>眼球マトリクス（ターゲット指定用）</summary>
		private Matrix[] m_matEye = new Matrix[2];

		//--------------------------------------------------------------

		/// <summary>f10でのデータ編集用のスケール</summary>
		private LaSys.FloatObj[] m_eyeTrn = new LaSys.FloatObj[(int)EEyeTrn.etMax];
		/// <summary>
		/// Snapshot of the m_eyeTrn values taken by set_default_eye_param; it holds zeros until
		/// that call is made.
		/// </summary>
		private float[] m_defaultEyeParam = new float[(int)EEyeTrn.etMax];
		/// <summary>
		/// Index set for m_eyeTrn with 26 slots; the named members after etMax are aliases that
		/// share a value with an existing et entry.
		/// </summary>
		public enum EEyeTrn {
			et0,
			et1,
			et2,
			et3,
			et4,
			et5,
			et6,
			et7,
			et8,
			et9,
			et10,
			et11,
			et12,
			et13,
			et14,
			et15,
			et16,
			et17,
			et18,
			et19,
			et20,
			et21,
			et22,
			et23,
			et24,
			et25,
			etMax,			
			YokoHaba = et4, TateHaba = et5, PupilW = et13, PupilZ = et14, PupilH = et15,
			Reflection = et16, Specular = et17, OpenEye = et18, EyeSize = et19, Max = etMax,
		};

		/// <summary>眼球動作に対するトリミング用のスケール</summary>
		public ShellEyeParam m_eyeParam = new ShellEyeParam();

		//--------------------------------------------------------------

		/// <summary>筋肉の膨らみ具合</summary>
		private FloatObj m_scaleSkJKao = new FloatObj(1);

		/// <summary>
		/// Uniform scale written into the biJTeLScl and biJTeRScl bone matrices in calc_skeleton.
		/// </summary>
		private FloatObj m_scaleJTe = new FloatObj(1);

		/// <summary>眼球の焦点目標指定フラグ</summary>
		private bool m_eyeTargetEnable;

		/// <summary>眼球の焦点目標座標</summary>
		private Vector3 m_eyeTarget;
				
		/// <summary>眼球の焦点目標指定に指定される度合い</summary>
		private float m_eyeTargetDegree;

		//--------------------------------------------------------------

		/// <summary>左黒目の向き</summary>
		public Matrix EyeLMatrix {
			// Stores the requested matrix as a local matrix relative to the biDEyeB global frame.
			// The global matrix keeps biDEyeB's rotation and scale but takes the requested
			// translation; calc_skeleton later rebuilds this bone's global matrix from its local
			// position.
			set {
				Matrix matLP = get_global_matrix(m_boneID[(int)AvatarBoneID.biDEyeB]);
				Matrix matLPInv;
				Matrix.Invert(ref matLP, out matLPInv);
				set_local_matrix(m_boneID[(int)AvatarBoneID.biOEyeL], value * matLPInv);
				matLP.Translation = value.Translation;
				set_global_matrix(m_boneID[(int)AvatarBoneID.biOEyeL], ref matLP);
			}
		}
		
		/// <summary>右黒目の向き</summary>
		public Matrix EyeRMatrix {
			// Mirror of EyeLMatrix for the right eye bone, using the same biDEyeB frame.
			set {
				Matrix matLP = get_global_matrix(m_boneID[(int)AvatarBoneID.biDEyeB]);
				Matrix matLPInv;
				Matrix.Invert(ref matLP, out matLPInv);
				set_local_matrix(m_boneID[(int)AvatarBoneID.biOEyeR], value * matLPInv);
				matLP.Translation = value.Translation;
				set_global_matrix(m_boneID[(int)AvatarBoneID.biOEyeR], ref matLP);
			}
		}

		/// <summary>眼球に影響を与える顔形状</summary>
		private LaShell m_gaiFace;
		public LaShell GaiFace {
			set { m_gaiFace = value; }
		}

		public FloatObj[] EyeTrn {
			get { return m_eyeTrn; }
			set { m_eyeTrn = value; }
		}
		/// <summary>
		/// Call after loading the edit values, so that reset_eye_param has a snapshot to return to;
		/// calling reset first zeroes every entry.
		/// </summary>
		public void set_default_eye_param()
		{
			for(int i = 0; i < (int)EEyeTrn.etMax; i++) {
				m_defaultEyeParam[i] = m_eyeTrn[i].Value;
			}
		}

		public void reset_eye_param()
		{
			for (int i = 0; i < (int)EEyeTrn.etMax; i++) {
				 m_eyeTrn[i].Value = m_defaultEyeParam[i];
			}
		}

		/// <summary>筋肉の膨らみ具合（0〜1）。ブラッシュアップ以外で直接値を操作するとバグるので注意</summary>
		public float SkJKaoScale {
			get {
				return m_scaleSkJKao.Value;
			}
			set {
				m_scaleSkJKao.Value = value;
			}
		}

		/// <summary>
		/// Returns the FloatObj itself, so an editor holding it changes the scale that
		/// calc_skeleton reads.
		/// </summary>
		public FloatObj SkJKaoScaleObj
		{
			get
			{
				return m_scaleSkJKao;
			}
		}
		public float JTeScale
		{
			get
			{
				return m_scaleJTe.Value;
			}
			set
			{
				m_scaleJTe.Value = value;
			}
		}
		public FloatObj JTeScaleObj
		{
			get
			{
				return m_scaleJTe;
			}
		}

		//--------------------------------------------------------------
		// OverRide 系メソッド
		//--------------------------------------------------------------

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="seboneNum">背骨の骨数</param>
		/// <param name="jowanBoneNum">上腕の骨数</param>
		/// <param name="zenwanBoneNum">前腕の骨数</param>
		/// <param name="momoBoneNum">腿の骨数</param>
		/// <param name="hizaBoneNum">膝の骨数</param>
		public SkeletonAvatar(
			int seboneNum,
			int jowanBoneNum,
			int zenwanBoneNum,
			int momoBoneNum,
			int hizaBoneNum)
			: base(
			seboneNum,
			jowanBoneNum,
			zenwanBoneNum,
			momoBoneNum,
			hizaBoneNum)
		{
			//----------------------------------------------------------

			//๏ 追加メンバの初期化

			m_eyeYorimeAng = 0.0f;

			// Gives each of the first 24 m_boneLen slots its own FloatObj; calc_skeleton reads
			// BoneLen[23].
			for (int i = 0; i < 24; i++)
			{
				m_boneLen[i] = new FloatObj();
			}

			// Each eye trim slot needs a FloatObj before calc_skeleton reads its Value.
			for (int i = 0; i < (int)(EEyeTrn.etMax); i++)
			{
				m_eyeTrn[i] = new FloatObj();
			}
		}
    
		//--------------------------------------------------------------
				
		// ボーンツリー構築
		public override void init_skeleton()
		{
			base.init_skeleton();

			// m_boneID[i] records the index where each added node lands, so index i here must
			// match both AvatarBoneID and the order of s_SkeletonAvatarInitData.
			for (int i = 0; i < (int)AvatarBoneID.biMax; i++)
			{
				m_boneID[i] = m_skeletonNode.Count;
				m_skeletonNode.Add(LaSys.SkeletonNode.create(ref s_SkeletonAvatarInitData[i]));
			}

			//----------------------------------------------------------

			set_all_bone_length();    
		}




		//--------------------------------------------------------------

		public override void set_all_bone_length()
		{
			base.set_all_bone_length();

			// Joint lengths are taken from the x position of their end bones, 2.2 in the init
			// data; each eye joint gets a fixed 1.4.
			set_bone_length(m_boneID[(int)AvatarBoneID.biJHeadA], get_local_posx(m_boneID[(int)AvatarBoneID.biEHeadA]));
			set_bone_length(m_boneID[(int)AvatarBoneID.biJEyeA], get_local_posx(m_boneID[(int)AvatarBoneID.biEEyeA]));
			set_bone_length(m_boneID[(int)AvatarBoneID.biJEyeL], 1.4f);
			set_bone_length(m_boneID[(int)AvatarBoneID.biJEyeR], 1.4f);
		}

		//--------------------------------------------------------------

		// ボーンツリー計算
		public override void calc_skeleton(float elapsed)
		{
			//とりあえず通常・拡張デフォルトの骨計算
			base.calc_skeleton_core(elapsed);

			// Fixed base-skeleton node indices; the added bones are hung off these nodes' global
			// matrices.
			Matrix matKao = get_global_matrix(37);
			Matrix matJTe = get_global_matrix(43);
			LaSys.MatrixUtil.set_scale(ref matJTe, m_scaleJTe.Value);
			set_global_matrix(m_boneID[(int)AvatarBoneID.biJTeRScl], ref matJTe);
			matJTe = get_global_matrix(54);
            LaSys.MatrixUtil.set_scale(ref matJTe, m_scaleJTe.Value);
			set_global_matrix(m_boneID[(int)AvatarBoneID.biJTeLScl], ref matJTe);
			Matrix matSkSe = default(Matrix);
			// Rotates by pi about X and pi/2 about Z before applying the base frame; this
			// reoriented frame is the root of the head chain.
			LaSys.MatrixUtil.rotation_xyz(ref matSkSe, new Vector3(MathHelper.Pi, 0, (float)(Math.PI * 0.5)));
			matSkSe = matSkSe * matKao;

			//顔座標系
			Matrix matSkFKao = get_local_matrix(m_boneID[(int)AvatarBoneID.biCHeadA]);
			matSkFKao = matSkFKao * matSkSe;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biCHeadA], ref matSkFKao);

			//顔の首から首
			Matrix matSkJFKao = get_local_matrix(m_boneID[(int)AvatarBoneID.biJHeadA]);
			matSkJFKao = matSkJFKao * matSkFKao;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biJHeadA], ref matSkJFKao);

			Matrix matSkEFKao = get_local_matrix(m_boneID[(int)AvatarBoneID.biEHeadA]);
			matSkEFKao = matSkEFKao * matSkJFKao;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biEHeadA], ref matSkEFKao);

			//頭座標系
			Matrix matSkSkJKao = get_local_matrix(m_boneID[(int)AvatarBoneID.biCEyeA]);
			matSkSkJKao = matSkSkJKao * matSkEFKao;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biCEyeA], ref matSkSkJKao);
			Matrix matSkSkJKaoInv;
			Matrix.Invert(ref matSkSkJKao, out matSkSkJKaoInv);

			//顔の拡大・縮小による頭の移動
			Matrix matScaleSkJKao = matSkSkJKao;
			// A scaled copy of the c_eye_a frame is used as the parent of the eye chain below, so
			// m_scaleSkJKao grows or shrinks everything built on it.
			LaSys.MatrixUtil.set_scale(ref matScaleSkJKao, m_scaleSkJKao.Value);

			//顔の首から眼球

			Matrix matSkJSkJKao = get_local_matrix(m_boneID[(int)AvatarBoneID.biJEyeA]);
			matSkJSkJKao = matSkJSkJKao * matScaleSkJKao;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biJEyeA], ref matSkJSkJKao);

			Matrix matSkESkJKao = get_local_matrix(m_boneID[(int)AvatarBoneID.biEEyeA]);
			// Pulls the eye end bone back along X by 0.2 per unit of BoneLen[23].
			matSkESkJKao.M41 -= BoneLen[23].Value * 0.2f;
			matSkESkJKao = matSkESkJKao * matSkJSkJKao;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biEEyeA], ref matSkESkJKao);

			//眼球座標系
			//左
			Matrix matSkLCEyeL = get_local_matrix(m_boneID[(int)AvatarBoneID.biCEyeL]);
			Vector3 trans_l0 = matSkLCEyeL.Translation;
			trans_l0.X += EyeTrn[(int)EEyeTrn.et23].Value;
			// Y is subtracted on the left and added on the right, mirroring the vertical offset
			// between the eyes, while X and Z are shared.
			trans_l0.Y += -EyeTrn[(int)EEyeTrn.et24].Value;
			trans_l0.Z += EyeTrn[(int)EEyeTrn.et25].Value;
			matSkLCEyeL.Translation = trans_l0;
			matSkLCEyeL = matSkLCEyeL * matSkESkJKao;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biCEyeL], ref matSkLCEyeL);

			//目の領域
			Matrix matSkJEyea = default(Matrix);
			// Angles are in 5-degree steps around a 90-degree Z base; for example et0 = 1 gives 95
			// degrees here and 85 degrees on the right side.
			LaSys.MatrixUtil.rotation_xyz(ref matSkJEyea,
				m_eyeTrn[(int)EEyeTrn.et2].Value * 5.0f * Calc.deg2radValue,
				-m_eyeTrn[(int)EEyeTrn.et3].Value * 5.0f * Calc.deg2radValue,
				(90.0f + m_eyeTrn[(int)EEyeTrn.et0].Value * 5.0f) * Calc.deg2radValue);

			// Shrinks the Y axis by 0.2 per unit of et1 and 0.1 per unit of et4 (YokoHaba), and
			// the Z axis likewise with et5 (TateHaba); for example et1 = 1 and et4 = 0 give a Y
			// length of 0.8.
			LaSys.MatrixUtil.set_y_axis(ref matSkJEyea, matSkJEyea.Up * (1.0f - m_eyeTrn[(int)EEyeTrn.et1].Value * 0.2f - m_eyeTrn[(int)EEyeTrn.et4].Value * 0.1f));
			LaSys.MatrixUtil.set_z_axis(ref matSkJEyea, matSkJEyea.Backward * (1.0f - m_eyeTrn[(int)EEyeTrn.et1].Value * 0.2f - m_eyeTrn[(int)EEyeTrn.et5].Value * 0.1f));
			matSkJEyea = matSkJEyea * matSkLCEyeL;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biJEyeL], ref matSkJEyea);

			//右
			Matrix matSkLCEyeR = get_local_matrix(m_boneID[(int)AvatarBoneID.biCEyeR]);
			Vector3 trans_r0 = matSkLCEyeR.Translation;
			trans_r0.X += EyeTrn[(int)EEyeTrn.et23].Value;
			trans_r0.Y += EyeTrn[(int)EEyeTrn.et24].Value;
			trans_r0.Z += EyeTrn[(int)EEyeTrn.et25].Value;
			matSkLCEyeR.Translation = trans_r0;
			matSkLCEyeR = matSkLCEyeR * matSkESkJKao;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biCEyeR], ref matSkLCEyeR);

			Matrix matSkJEyeb = default(Matrix);
			// The X and Z offsets have their signs flipped relative to the left eye, so equal trim
			// values give a mirrored result.
			LaSys.MatrixUtil.rotation_xyz(ref matSkJEyeb,
				-m_eyeTrn[(int)EEyeTrn.et2].Value * 5.0f * Calc.deg2radValue,
				-m_eyeTrn[(int)EEyeTrn.et3].Value * 5.0f * Calc.deg2radValue,
				(90.0f - m_eyeTrn[(int)EEyeTrn.et0].Value * 5.0f) * Calc.deg2radValue);

			LaSys.MatrixUtil.set_y_axis(ref matSkJEyeb, matSkJEyeb.Up * (1.0f - m_eyeTrn[(int)EEyeTrn.et1].Value * 0.2f - m_eyeTrn[(int)EEyeTrn.et4].Value * 0.1f));
			LaSys.MatrixUtil.set_z_axis(ref matSkJEyeb, matSkJEyeb.Backward * (1.0f - m_eyeTrn[(int)EEyeTrn.et1].Value * 0.2f - m_eyeTrn[(int)EEyeTrn.et5].Value * 0.1f));


			matSkJEyeb = matSkJEyeb * matSkLCEyeR;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biJEyeR], ref matSkJEyeb);

			// Re-expresses the reoriented frame through the inverse and the scaled c_eye_a frame,
			// so d_eye_a and d_hat_a follow the m_scaleSkJKao scale.
			matSkSe = matSkSe * matSkSkJKaoInv * matScaleSkJKao;

			Matrix matSkSEyea = get_local_matrix(m_boneID[(int)AvatarBoneID.biDEyeA]);
			matSkSEyea = matSkSEyea * matSkSe;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biDEyeA], ref matSkSEyea);

			Matrix matSkSEyeb = get_local_matrix(m_boneID[(int)AvatarBoneID.biDEyeB]);
			if (m_gaiFace != null) {
				// Y starts from the init-data height 1.1272 and drops 0.2 per unit of weight 1, so
				// weight 1 = 0.5 gives 1.0272. Z rises 0.1 per unit of weight 4. With fewer than
				// five weights the local values stay as loaded.
				if (m_gaiFace.ShapeWeight.m_weight.Count >= 5) {
					matSkSEyeb.M42 = 1.1272f - m_gaiFace.ShapeWeight.m_weight[1].Value * 0.2f;
					matSkSEyeb.M43 = 0.1409f + m_gaiFace.ShapeWeight.m_weight[4].Value * 0.1f;
				}
			}
			else
			{
				matSkSEyeb.M42 = 1.1272f - BoneLen[23].Value * 0.2f;
			}
			matSkSEyeb = matSkSEyeb * matSkSEyea;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biDEyeB], ref matSkSEyeb);

			//眼球目標計算
			update_eye_target(elapsed, ref matSkSEyeb);

			//左眼
			Matrix matDSkEyeaSEyea = default(Matrix);
			LaSys.MatrixUtil.rotation_xyz(ref matDSkEyeaSEyea,
				m_eyeTrn[(int)EEyeTrn.et9].Value * 5.0f * Calc.deg2radValue,
				(16 + m_eyeTrn[(int)EEyeTrn.et0].Value * 5.0f + m_eyeTrn[(int)EEyeTrn.et8].Value * 5.0f) * Calc.deg2radValue,
				0);

			//瞬き
			LaSys.MatrixUtil.set_scale(ref matDSkEyeaSEyea, ((1.0f - m_eyeTrn[(int)EEyeTrn.et1].Value * 0.02f) * (m_eyeTrn[(int)EEyeTrn.et19].Value * 0.1f + 1.0f)));


            Vector3 trans = default(Vector3);
            // Reads the local position, which the EyeLMatrix setter can change, then adds the et20
            // to et22 offsets; the right eye negates et20 so the eyes move apart or together.
            get_local_pos(m_boneID[(int)AvatarBoneID.biOEyeL], ref trans);
            trans.X += EyeTrn[(int)EEyeTrn.et20].Value;
            trans.Y += EyeTrn[(int)EEyeTrn.et21].Value;
            trans.Z += EyeTrn[(int)EEyeTrn.et22].Value;
            matDSkEyeaSEyea.Translation = trans;

			// The gaze rotation comes first, so it turns the eye about its own centre before the
			// trim and the biDEyeB frame are applied.
			matDSkEyeaSEyea = m_matEye[0] * matDSkEyeaSEyea * matSkSEyeb;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biOEyeL], ref matDSkEyeaSEyea);

			//右眼
			Matrix matDSkEyebSEyea = default(Matrix);
			LaSys.MatrixUtil.rotation_xyz(ref matDSkEyebSEyea,
				m_eyeTrn[(int)EEyeTrn.et7].Value * 5.0f *Calc.deg2radValue,
				(-16 - m_eyeTrn[(int)EEyeTrn.et0].Value * 5.0f + m_eyeTrn[(int)EEyeTrn.et6].Value * 5.0f) * Calc.deg2radValue,
				0);
			//瞬き
			LaSys.MatrixUtil.set_scale(ref matDSkEyebSEyea,
				((1.0f - m_eyeTrn[(int)EEyeTrn.et1].Value * 0.02f) * (m_eyeTrn[(int)EEyeTrn.et19].Value * 0.1f + 1.0f)));

			Vector3 trans2 = default(Vector3);
			get_local_pos(m_boneID[(int)AvatarBoneID.biOEyeR], ref trans2);
			trans2.X += -EyeTrn[(int)EEyeTrn.et20].Value;
			trans2.Y += EyeTrn[(int)EEyeTrn.et21].Value;
			trans2.Z += EyeTrn[(int)EEyeTrn.et22].Value;
			matDSkEyebSEyea.Translation = trans2;

			matDSkEyebSEyea = m_matEye[1] * matDSkEyebSEyea * matSkSEyeb;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biOEyeR], ref matDSkEyebSEyea);

			Matrix matSkeSkJKao = get_local_matrix(m_boneID[(int)AvatarBoneID.biDHatA]);
			if (m_gaiFace != null) {
				// The hat's X offset uses shape weight 1 when more than one weight exists, and
				// BoneLen[23] when no face is set. It is parented to the adjusted root frame, not
				// to the eye bones.
				if (m_gaiFace.ShapeWeight.m_weight.Count > 1) {
					matSkeSkJKao.M41 = -(m_gaiFace.ShapeWeight.m_weight[1].Value * 0.2f);
				}
			} else {
				matSkeSkJKao.M41 = -BoneLen[23].Value * 0.2f;
			}
			matSkeSkJKao = matSkeSkJKao * matSkSe;
			set_global_matrix(m_boneID[(int)AvatarBoneID.biDHatA], ref matSkeSkJKao);

			//----------------------------------------------------------

			//๏最後にオフセット込みの骨計算
			//全てのノードにオフセットを更新する
			calc_offset_node();
			//オフセット更新した結果に対して骨更新をする
			calc_child_node(elapsed);
            
		}

		/// <summary>
		/// Subtracted from the horizontal gaze angle; the constructor sets it to 0.
		/// </summary>
		private float m_eyeYorimeAng;
		
		/// <summary>焦点を指定する</summary>
		public override void set_eye_target(bool bTarget, Vector3 target)
		{
			m_eyeTargetEnable = bTarget;
			m_eyeTarget = target;
		}

		/// <summary>眼球をターゲットにに向ける計算を行う</summary>
		private void set_eye_matrix(int idEye, ref Matrix matKao, ref Matrix matKaoInv, ELR nLR)
		{
			Vector3 localPos = default(Vector3);

			// A negative bone id leaves this eye's stored gaze matrix unchanged.
			if (idEye >= 0) {
				get_local_pos(idEye, ref localPos);
				// The eye position is taken into the same space as m_eyeTarget before the
				// direction is formed.
				Vector3.Transform(ref localPos, ref matKao, out localPos);

				Vector3 vectEye = m_eyeTarget - localPos;

				vectEye.Normalize();

				Vector3 axisX = matKao.Right;
				axisX.Normalize();

				Vector3 axisY = matKao.Up;
				axisY.Normalize();

				//-----------------------------------

				float YAngle = -(90.0f - FloatUtil.acosf(Vector3.Dot(axisY, vectEye)) * Calc.rad2degValue);
				float XAngle = 90.0f - FloatUtil.acosf(Vector3.Dot(axisX, vectEye)) * Calc.rad2degValue - m_eyeYorimeAng;
				// Horizontal angles map 60 degrees to 30 and are clamped to ±30; for example a
				// target 20 degrees to the side gives 10 degrees.
				if (XAngle > 0) {
					XAngle = (XAngle / 60.0f) * 30.0f;
					XAngle = Math.Min(XAngle, 30.0f);
				} else {
					XAngle = (XAngle / 60.0f) * 30.0f;
					XAngle = Math.Max(XAngle, -30.0f);
				}

				// Vertical angles map 45 degrees to 17 and are clamped to ±17.
				if (YAngle > 0) {
					YAngle = (YAngle / 45.0f) * 17.0f;
					YAngle = Math.Min(YAngle, 17.0f);
				} else {
					YAngle = (YAngle / 45.0f) * 17.0f;
					YAngle = Math.Max(YAngle, -17.0f);
				}

				// Blends the gaze in and out with the 0 to 1 fade from update_eye_target.
				XAngle *= m_eyeTargetDegree;
				YAngle *= m_eyeTargetDegree;

				Matrix matDeltaEyeX = Matrix.CreateRotationY(-XAngle * Calc.deg2radValue);
				Matrix matDeltaEyeY = Matrix.CreateRotationX(-YAngle * Calc.deg2radValue);
				m_matEye[(int)nLR] = matDeltaEyeY * matDeltaEyeX;
			}
		}

		//--------------------------------------------------------------

		private void update_eye_target(float elapsed, ref Matrix matSkJKao)
		{
			// elapsed is turned into 60 Hz frames, so the fade moves 0.2 per frame and takes 5
			// frames to go fully on or off; zero elapsed leaves it unchanged.
			float deltaSec = 60.0f * elapsed;
			if (m_eyeTargetEnable) {
				m_eyeTargetDegree += deltaSec * 0.2f;
				m_eyeTargetDegree = Math.Min(m_eyeTargetDegree, 1.0f);
			} else {
				m_eyeTargetDegree -= deltaSec * 0.2f;
				m_eyeTargetDegree = Math.Max(m_eyeTargetDegree, 0.0f);
			}

			//ターゲット指定度合いを求める

			int idEyeLP = m_boneID[(int)AvatarBoneID.biOEyeL];
			int idEyeRP = m_boneID[(int)AvatarBoneID.biOEyeR];

			if (m_eyeTargetDegree > 0) {
				// CharScaling is applied so the eye positions match the space of the target point.
				Matrix matKao = matSkJKao * CharScaling;
				Matrix matKaoInv;
				Matrix.Invert(ref matKao, out matKaoInv);
				set_eye_matrix(idEyeLP, ref matKao, ref matKaoInv, ELR.L);
				set_eye_matrix(idEyeRP, ref matKao, ref matKaoInv, ELR.R);
			} else {
				// With no fade left, identity matrices leave the eye bones at their trimmed pose.
				m_matEye[(int)ELR.L] = Matrix.Identity;
				m_matEye[(int)ELR.R] = Matrix.Identity;
			}
		}

		//==============================================================
		// staticメソッド
		//==============================================================
		public static Skeleton create_skeleton()
		{
			// Bone counts for the spine, upper arm, forearm, thigh and knee chains, following the
			// constructor's parameter names.
			SkeletonAvatar skeleton = new SkeletonAvatar(
				10,
				5,
				5,
				5,
				5);

			// The bone tree must be built before the body change and motion setup, which follow
			// it.
			skeleton.init_skeleton();
			skeleton.make_change_body();
			skeleton.init_motion_set();

			return skeleton;
		}
        
		/// <summary>
		/// One entry per AvatarBoneID in the same order; init_skeleton reads entries 0 to biMax - 1
		/// by index.
		/// </summary>
		public static SkeletonData[] s_SkeletonAvatarInitData = new SkeletonData[]
		{	//回転順が x (y z) 順
			new SkeletonData("c_head_a",	45.0f,	90.0f,	-45.0f,	-0.433f,	-0.365f,	0.0f,	ENodeType.NODE_TYPE_1),
			new SkeletonData("j_head_a",	0.0f,		0.0f,		90.0f,		0.0f,			0.0f,			0.0f, 	ENodeType.NODE_TYPE_NON_SCALE),
			new SkeletonData("e_head_a",	0.0f,		0.0f,		0.0f,		2.2f,			0.0f,			0.0f,	ENodeType.NODE_TYPE_1),
            new SkeletonData("c_eye_a", 	0.0f,		0.0f,		-90.0f,		-2.2f,			0.0f,			0.0f, 	ENodeType.NODE_TYPE_1),
            new SkeletonData("j_eye_a", 	0.0f,		0.0f,		90.0f,		0.0f,			0.0f,			0.0f, 	ENodeType.NODE_TYPE_NON_SCALE),
            new SkeletonData("e_eye_a", 	0.0f,		0.0f,		0.0f,		2.2f,			0.0f,			0.0f, 	ENodeType.NODE_TYPE_NON_SCALE),
            new SkeletonData("c_eye_l", 	-90.0f,	25.0f, 	-90.0f,		-0.9392f,	0.0074f, 	-0.275f,	ENodeType.NODE_TYPE_1),
            new SkeletonData("j_eye_l", 	0.0f,	 	0.0f, 		90.0f,		0.0f,		 	0.0f,		 	0.0f, 	ENodeType.NODE_TYPE_NON_SCALE),
            new SkeletonData("c_eye_r", 	-90.0f,	-25.0f, 	-90.0f,		-0.9392f, 0.0074f, 	-0.275f,	ENodeType.NODE_TYPE_1),
            new SkeletonData("j_eye_r", 	0.0f,	 	0.0f, 		90.0f,		0.0f,			0.0f,			0.0f, 	ENodeType.NODE_TYPE_NON_SCALE),
            new SkeletonData("d_eye_a", 	45.0f,	90.0f, 	-45.0f,	0.0f,			0.0f,			0.0f, 	ENodeType.NODE_TYPE_1),
            new SkeletonData("d_eye_b", 	0.0f,		0.0f, 		0.0f,			0.0f,			1.1272f,	0.1409f,	ENodeType.NODE_TYPE_1),
            new SkeletonData("o_eye_l", 	0.0f,		16.0f, 	0.0f,			-0.46f,	-0.23f,	-0.759f,	ENodeType.NODE_TYPE_0),
            new SkeletonData("o_eye_r", 	0.0f,		-16.0f, 	0.0f,			0.46f,	-0.23f,	-0.759f,	ENodeType.NODE_TYPE_0),
            new SkeletonData("d_hat_a", 	0.0f,		0.0f,	 	0.0f,			0.0f,			0.0f,			0.0f, 	ENodeType.NODE_TYPE_0),
			new SkeletonData("j_te_l_scl", 	0.0f,		0.0f,	 	0.0f,			0.0f,			0.0f,			0.0f, 	ENodeType.NODE_TYPE_NON_SCALE),
			new SkeletonData("j_te_r_scl", 	0.0f,		0.0f,	 	0.0f,			0.0f,			0.0f,			0.0f, 	ENodeType.NODE_TYPE_NON_SCALE),
			
			};
	}
}
