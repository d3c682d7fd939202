/*
 * Implements an in-game character appearance editor. A table of slider parameters is bound, one
 * per edit item, to float values in the actor's avatar window tree, and player input drives those
 * sliders. init loads sprites and picks localized labels. init_edit_param, or calc_default_diff
 * when the avatar changes, binds each slider and captures proxies, materials and eye models. Both
 * must run before update_edit_mode, apply_edit_mode or draw_string, which dereference those fields
 * without checks. Each frame update_edit_mode reads the main pad to pick and adjust an item, then
 * pushes derived values into materials, transforms and shape keys, and lets two other pads drag
 * pose bones. draw_string renders the scrolling item list and the current slider.
 */
using System;
using System.Linq;
using LaSys;
using static LaSys.WindowSys;
using System.Globalization;
using LaSys.Component;
using ActionGame.Editor;
using LaSys.Device;
using ActionGame;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace SyriVo
{
	/// <summary>
	/// Holds all editor state for one edited actor at a time: the slider table, proxy values that
	/// are copied into avatar data after each change, references to materials and eye models, and
	/// the UI sprites.
	/// </summary>
	public class EditMode
	{
		/// <summary>
		/// Seconds a held stick must accumulate in m_pageRepeat before the item selection repeats
		/// another step.
		/// </summary>
		private const float REPEAT_TIME = 0.1f;

		/// <summary>
		/// Texture names indexed by the truncated FaceTexture slider value; the stick handler caps
		/// that index at Length - 1, which is 5.
		/// </summary>
		private static string[] s_face_name =
		{
			"beck_face_tex00",
			"af_beckUV_t00",
			"af_beckUV_t01",
			"af_beckUV_t02",
			"af_beckUV_t04",
			"af_beckUV_t05"
		};

		/// <summary>
		/// One slider that writes m_edit + m_diff into a bound FloatObj. m_edit is the user-facing
		/// value clamped to [m_min, m_max], and m_diff is an offset that carries the slider across
		/// avatars whose base value differs.
		/// </summary>
		public class EditParam
		{
			/// <summary>
			/// Static and shared by every EditParam. While true, assigning Param only rebinds the
			/// target, so the slider keeps its m_edit and m_default; calc_default_diff(Actor) sets
			/// it around a rebind.
			/// </summary>
			public static bool ParamOnlyModify;

			private FloatObj m_param;

			private string m_name;
			private string m_englishName;
			private float m_default;
			private float m_edit;
			/// <summary>
			/// Offset added on every write to Param; stays 0 until calc_default_diff measures it.
			/// </summary>
			private float m_diff;
			private float m_min;
			private float m_max;
			/// <summary>
			/// Step applied by add and sub each call; with one call per frame, a step of 0.05
			/// covers 3 units per second of stick hold.
			/// </summary>
			private float m_move;

			/// <summary>
			/// Index into actor.Skeleton.Nodes that the camera targets when this item becomes
			/// selected.
			/// </summary>
			private int m_skelIndex;

			/// <summary>
			/// Range used by ramdom; the six-argument constructor overwrites these with min and
			/// max.
			/// </summary>
			private float m_randMin = float.MinValue;
			private float m_randMax = float.MaxValue;

			public LaSys.FloatObj Param
			{
				get { return m_param; }
				set 
				{
					// Rebinding keeps the slider state; a normal bind takes the object's current
					// value as both the default and the slider position, with m_diff left as it
					// was.
					if (ParamOnlyModify)
					{
						m_param = value;
					}
					else
					{
						m_param = value;
						m_default = m_param.Value;
						m_edit = m_param.Value;
					}
				}
			}

			public string Name
			{
				get { return m_name; }
			}

			/// <summary>
			/// The slider value, without m_diff.
			/// </summary>
			public float Edit
			{
				get { return m_edit; }
			}

			public string EnglishName
			{
				get { return m_englishName; }
			}

			public float MinValue
			{
				get { return m_min; }
				set { m_min = value; }
			}
			public float MaxValue
			{
				get { return m_max; }
				set { m_max = value; }
			}

			public int SkeletonIndex
			{
				get { return m_skelIndex; }
			}

			/// <summary>
			/// Random range equals the full slider range, so ramdom and ramdom_unlimited behave the
			/// same for these rows.
			/// </summary>
			public EditParam(string name, string englishName, float min, float max, float move, int skelIndex)
			{
				m_name = name;
				m_englishName = englishName;
				m_min = min;
				m_max = max;
				m_move = move;
				m_skelIndex = skelIndex;

				m_randMin = m_min;
				m_randMax = m_max;
			}

			/// <summary>
			/// Separate random range, so ramdom stays within typical values. ramdom_unlimited uses
			/// min and max instead.
			/// </summary>
			public EditParam(string name, string englishName, float min, float max, float move, int skelIndex, float randMin, float randMax)
			{
				m_name = name;
				m_englishName = englishName;
				m_min = min;
				m_max = max;
				m_move = move;
				m_skelIndex = skelIndex;

				m_randMin = randMin;
				m_randMax = randMax;
			}

			/// <summary>
			/// Steps up and clamps at max, e.g. edit 1.98, move 0.05, max 2 gives 2.0, then writes
			/// edit plus m_diff to the bound value.
			/// </summary>
			public void add()
			{
				m_edit = Math.Min(m_max, m_edit + m_move);
				m_param.Value = m_edit + m_diff;
			}

			/// <summary>
			/// Mirror of add: steps down by m_move, clamps at m_min, then writes edit plus m_diff.
			/// </summary>
			public void sub()
			{
				m_edit = Math.Max(m_min, m_edit - m_move);
				m_param.Value = m_edit + m_diff;
			}

			/// <summary>
			/// Re-clamps to the current range each frame, which matters after MaxValue shrinks:
			/// with hair length max lowered from 3 to 1, an edit of 2.5 becomes 1 and the avatar
			/// value follows.
			/// </summary>
			public void update()
			{
				if (m_param != null)
				{
					m_edit = FloatUtil.limit(m_edit, m_min, m_max);
					m_param.Value = m_edit + m_diff;
				}
			}

			/// <summary>
			/// Clamps into [m_min, m_max] before writing, e.g. set(7) on the face texture row
			/// (0..6) stores 6; store/load and randomisation all go through here.
			/// </summary>
			public void set(float val)
			{
				m_edit = System.Math.Min(m_max, System.Math.Max(m_min, val));
				m_param.Value = m_edit + m_diff;
			}

			/// <summary>
			/// Re-pushes the current slider value without changing it; unbound sliders are skipped.
			/// </summary>
			public void set_edit()
			{
				if (m_param != null)
				{
					m_param.Value = m_edit + m_diff;
				}
			}

			/// <summary>
			/// Returns the slider to the value read at the last normal bind and writes it with the
			/// current m_diff.
			/// </summary>
			public void set_default()
			{
				if (m_param != null)
				{
					m_edit = m_default;
					m_param.Value = m_edit + m_diff;
				}
			}

			/// <summary>
			/// Measures how far the bound value sits from the stored default. E.g. default 1.0 from
			/// the previous avatar and 1.2 read from the new one gives m_diff 0.2, so a slider at
			/// 1.0 now writes 1.2.
			/// </summary>
			public void calc_default_diff()
			{
				if (m_param != null)
				{
					m_diff = m_param.Value - m_default;
				}
			}

			/// <summary>
			/// Picks uniformly from [m_randMin, m_randMax) via set, which then clamps to the slider
			/// range. A row with randMin equal to randMax, like the ambience rows at 1..1, always
			/// lands on that value.
			/// </summary>
			public void ramdom()
			{
				float dif = m_randMax - m_randMin;
				if (m_param != null)
				{
					set(m_randMin + (float)LaGraphic.random.NextDouble() * dif);
				}
			}

			/// <summary>
			/// Same as ramdom but spans the whole slider range, used by the extreme randomise item.
			/// </summary>
			public void ramdom_unlimited()
			{
				float dif = m_max - m_min;
				if (m_param != null)
				{
					set(m_min + (float)LaGraphic.random.NextDouble() * dif);
				}
			}
		}

		/// <summary>
		/// Proxy for the waist slider, seeded from the Z of the sk_sebo_g Scaling value; its value
		/// is later written into both X and Z of m_editWeistTransform's scale.
		/// </summary>
		private FloatObj m_editWeist = new FloatObj(1f);
		private LaTransformObj m_editWeistTransform = new LaTransformObj();

		/// <summary>
		/// Each member's integer value indexes both m_editParams and m_editItemName, so the order
		/// here must match the table rows one for one.
		/// </summary>
		public enum EditItem
		{
			AmbienceR = 0,
			AmbienceG,
			AmbienceB,

			FaceSize,
			FaceTexture,

			HairColorR,
			HairColorG,
			HairColorB,
			HairLength,

			Forehead,

			EyeBlow,
			EyeColorR,
			EyeColorG,
			EyeColorB,
			EyeColorSpecular,
			EyeDistance,
			EyeSize,
			EyePosition,
			ShapedEye,
			EyeOpen,
			EyeHeight,
			PupilDir,
			PupilSize,
			PupilWidth,

			Nose,
			NoseHeight,
			NoseUp,
			NoseWidth,

			FaceLength,
			MouseSize,
			UpperLip,

			Cheeks,
			CheeksBulge,

			ChinSkelWidth,
			Chin,
			ChinPull,
			ChinWidth,
			Neck,

			BodyColorR,
			BodyColorG,
			BodyColorB,
			BodyColorRefl,

			Shoulder,
			ShoulderHeight,
			Breast,
			Chest,
			UnderBreast,
			BodyBoldness,

			Weist,

			UpperArmBoldness,
			UpperArm,
			Forearm,
			HandSize,
			FingerBoldness,
			
			Hip,
			Crotch,
			ThighBoldness,
			Thigh,
			Crural,
			Calves,
			Foot,

			/// <summary>
			/// Action items: init_edit_param never binds a Param to them, so the A button triggers
			/// them and draw_string shows the apply sprite instead of a meter.
			/// </summary>
			RamdomNormal,
			RamdomLarge,
			SetDefault,

			/// <summary>
			/// Count of items; sizes m_editItemName and bounds selection and the label loop.
			/// </summary>
			Max
		}
		/// <summary>
		/// Currently selected item; starts on the waist row.
		/// </summary>
		private EditItem m_editItem = EditItem.Weist;

		private string[] m_editItemName;

		/// <summary>
		/// Accumulates 1/60 per update and drives the bobbing of the cursor sprites.
		/// </summary>
		private float m_time;

		/// <summary>
		/// Rows: Japanese label, English label, min, max, step, skeleton node for the camera, and
		/// an optional random range. The row count must reach EditItem.Max because init indexes
		/// every row below it.
		/// </summary>
		private EditParam[] m_editParams =
		{
			new EditParam("アンビエンスＲ", "Ambient Red",                   0f, 2f, 0.05f, 37, 1f, 1f),
			new EditParam("アンビエンスＧ", "Ambient Green",                 0f, 2f, 0.05f, 37, 1f, 1f),
			new EditParam("アンビエンスＢ", "Ambient Blue",                  0f, 2f, 0.05f, 37, 1f, 1f),

			new EditParam("顔サイズ",   "Head Size",                         0.8f, 1.2f, 0.01f, 37, 0.9f, 1.1f),
			new EditParam("顔テクスチャ","Face Texture",                     0f, 6f,    1f,   37),

			new EditParam("髪の色Ｒ",   "Hair Color Red",                    0f, 1f, 0.01f, 37),
			new EditParam("髪の色Ｇ",   "Hair Color Green",                  0f, 1f, 0.01f, 37),
			new EditParam("髪の色Ｂ",   "Hair Color Blue",                   0f, 1f, 0.01f, 37),
			new EditParam("髪の長さ",  "Hair Length",                        0f, 3f, 0.1f, 37),

			new EditParam("おでこ",    "Forehead",                           -0.5f, 1f, 0.05f, 37),

			new EditParam("眉の太さ",   "Eyebrows",                  0f, 1f, 0.01f, 37),
			new EditParam("目の色Ｒ",   "Eyes Color Red",            -1f, 1f, 0.01f, 37),
			new EditParam("目の色Ｇ",   "Eyes Color Green",          -1f, 1f, 0.01f, 37),
			new EditParam("目の色Ｂ",   "Eyes Color Blue",           -1f, 1f, 0.01f, 37),
			new EditParam("目の輝き",   "Eyes Specular",             -1f, 1f, 0.01f, 37),

			new EditParam("目の離れ具合","Eyes Position 1",          -3f, 2.5f, 0.1f, 37),
			new EditParam("目の大きさ","Eyes Size",                  -1.5f, 1.5f, 0.1f, 37),
			new EditParam("目の高さ", "Eyes Position 2",             -1f, 1f, 0.1f,37),
			new EditParam("たれ目つり目", "Eye Type",                -3f, 3f, 0.1f, 37),
			new EditParam("目の開き具合", "Eyes Height 1",           0f, 1f, 0.01f,37),
			new EditParam("目の縦幅", "Eyes Height 2",               -2f, 3f, 0.1f,37),
			new EditParam("目の向き",  "Eyes Direction",             -3f, 3f, 0.1f, 37),
			new EditParam("瞳孔の大きさ", "Pupil Size",              -1.5f, 1.5f, 0.1f, 37),
			new EditParam("瞳孔の横幅", "Pupil Width",               0.5f, 1.5f, 0.1f, 37),

			new EditParam("鼻", "Nose Size",                         -1f, 2f, 0.1f,37),
			new EditParam("鼻位置", "Nose Position",                 -0.5f, 1f, 0.05f,37),
			new EditParam("鼻向き", "Nose Direction",                -0.5f, 1.5f, 0.05f, 37),
			new EditParam("鼻の広さ", "Nose Width",                   -0.5f, 2f, 0.05f, 37),

			new EditParam("顔の長さ", "Face Length",                 -1f, 0.5f, 0.02f,37),	// 顔の下半分をスケーリング
			new EditParam("口の大きさ", "Mouth Size",                -0.7f, 1.2f, 0.02f, 37),
			new EditParam("上唇", "Upper Lip",                       -1f, 0.5f, 0.02f, 37),

			new EditParam("頬", "Cheeks 1",                          -1f, 2f, 0.1f, 37),
			new EditParam("頬の膨らみ", "Cheeks 2",                   -1f, 1f, 0.05f, 37),

			new EditParam("顎骨格の広さ", "Jaw Width",               0f, 1f, 0.02f,37),
			new EditParam("顎", "Chin 1",                            -3f, 3f, 0.1f, 37),
			new EditParam("顎の前後", "Lower Jaw Position",          -1f, 1f, 0.05f,37),
			new EditParam("顎の広さ", "Chin 2",                      -0.3f, 1.5f, 0.05f,37),

			new EditParam("首の長さ", "Neck Length",                     0.6f, 1.2f, 0.01f, 36, 0.6f, 0.9f),

			new EditParam("体の色Ｒ",    "Skin Color Red",            0f, 1f, 0.01f, 36, 0.8f, 1f),
			new EditParam("体の色Ｇ",    "Skin Color Green",          0f, 1f, 0.01f, 36, 0.7f, 0.9f),
			new EditParam("体の色Ｂ",    "Skin Color Blue",           0f, 1f, 0.01f, 36, 0.6f, 0.8f),
			new EditParam("体の反射",   "Skin Reflection",             0f, 1f, 0.01f, 36, 0f, 0.1f),
			
			new EditParam("肩幅", "Shoulder Width",                  -0.3f, 0.3f, 0.02f, 123),
			new EditParam("なで肩", "Shoulder Slope",                -0.8f, 0f, 0.02f, 123),
			new EditParam("胸の大きさ", "Bust Size",                 -0.8f, 1f, 0.1f, 123),
			new EditParam("胸の長さ", "Chest Length",                1.5f, 2.1f, 0.02f, 123),
			new EditParam("下胸の位置", "Under Bust  Position",      -1f, 2f, 0.1f, 123),

			new EditParam("体の太さ", "Body Thickness",              -1.2f, 1f, 0.05f, 28, -0.5f, 0.5f),
			new EditParam("ウェストの太さ", "Waist",                  0f, 2f, 0.01f, 28, 0.5f, 1.5f),

			new EditParam("上腕の太さ", "Upper Arm Thickness",       -1f, 1.5f, 0.05f, 51),
			new EditParam("上腕の長さ",  "Shoulder Length",          1f, 2f, 0.01f, 51, 1f, 2f),
			new EditParam("前腕の長さ",  "Elbow Length",             1f, 2f, 0.01f, 52, 1f, 2f),
			new EditParam("手の大きさ", "Hand Size",                 0.7f, 1.2f, 0.01f, 54, 0.8f, 1.2f),
			new EditParam("指の太さ", "Finger Size",                 -1f, 1f, 0.05f, 54),

			new EditParam("尻", "Buttocks",                          -1f, 1f, 0.05f, 83, -0.5f, 0.5f),
			new EditParam("足の付け根位置", "Leg root Position",      0.4f, 0.8f, 0.01f, 83),
			new EditParam("モモの太さ", "Upper Leg Size",             -1f, 1f, 0.05f, 84),
			new EditParam("モモの長さ", "Upper Leg Length",          1.5f, 2.3f, 0.02f, 84, 2f, 2.5f),
			new EditParam("ひざの長さ", "Lower Leg Length",          1f, 2.1f, 0.02f, 84, 2f, 2.5f),
			new EditParam("ふくらはぎ",  "Calf",                     -0.3f, 0.7f, 0.02f, 84, -0.1f, 0.5f),
			new EditParam("足の大きさ",  "Foot",                     -2f, 1.5f, 0.1f, 90),

			new EditParam("ランダム普通",  "Random Regular",          0f, 1f, 0.1f, 28),
			new EditParam("ランダム極端",  "Random Extreme",          0f, 1f, 0.1f, 28),
			new EditParam("デフォルト",    "Default",                 0f, 1f, 0.1f, 28),
		};

		/// <summary>
		/// Proxies for the three ambience channels; apply_proc copies them into the avatar's
		/// CharAmbience vector every time it runs.
		/// </summary>
		private FloatObj m_editCharAmbienceR = new FloatObj(1f);
		private FloatObj m_editCharAmbienceG = new FloatObj(1f);
		private FloatObj m_editCharAmbienceB = new FloatObj(1f);

		private Window m_editEyeWin;
		private FloatObj m_editHairColorR = new FloatObj(1f);
		private FloatObj m_editHairColorG = new FloatObj(1f);
		private FloatObj m_editHairColorB = new FloatObj(1f);
		private FloatObj m_editEyeColorR = new FloatObj(0f);
		private FloatObj m_editEyeColorG = new FloatObj(0f);
		private FloatObj m_editEyeColorB = new FloatObj(0f);
		private FloatObj m_editEyeSpecular = new FloatObj(0f);
		
		private Window m_editEyeTransWin;

		private Vector3Obj m_editCharAmbience;

		private FloatObj m_editBodyColorR = new FloatObj(1f);
		private FloatObj m_editBodyColorG = new FloatObj(1f);
		private FloatObj m_editBodyColorB = new FloatObj(1f);
		private FloatObj m_editBodyColorRefl = new FloatObj(1f);

		private LaSys.WindowSys.Value m_editHairColor;
		private LaSys.WindowSys.Value m_editHairColor2;

		private LaSys.AtModel m_modelEyeL;
		private LaSys.AtModel m_modelEyeR;

		/// <summary>
		/// Per side, copies of the eye model materials taken at first bind. Colour and specular
		/// edits are added to these copies rather than to live values, so repeated application does
		/// not accumulate.
		/// </summary>
		private LaSys.MD_MaterialData[][] m_eyeMaterial;

		private LaSys.MD_MaterialData m_editBodyColorBody;
		private LaSys.MD_MaterialData m_editBodyColorFace;
		private LaSys.MD_MaterialData m_editBodyColorHandR;
		private LaSys.MD_MaterialData m_editBodyColorHandL;

		private LaSys.MD_MaterialData m_editTShirtTex;
		private LaSys.MD_MaterialData m_editFaceTex;

		private int m_editShellID;
		private int m_editShellVertex;
		private Vector3 m_editShellPos = Vector3.Zero;

		/// <summary>
		/// Proxy for the pupil-direction slider. apply_proc writes it to EyeTrans6 and its negation
		/// to EyeTrans8.
		/// </summary>
		private FloatObj m_editEyeDir = new FloatObj(1f);
		/// <summary>
		/// Shape5 on the body, set by apply_proc to five times the Shoulder slider.
		/// </summary>
		private FloatObj m_editShoulder;
		/// <summary>
		/// Shape3 on the body, which apply_proc sets equal to the Breast proxy slider.
		/// </summary>
		private FloatObj m_editBreastL;
		/// <summary>
		/// Shape31 on the head and Shape1 on the teeth; apply_proc writes the ChinSkelWidth slider
		/// into both so face and teeth deform together.
		/// </summary>
		private FloatObj m_mouseSizeFace;
		private FloatObj m_mouseSizeTooth;

		/// <summary>
		/// Centre of the circle the THara (belly) bone drag is held within; refreshed from the bone
		/// whenever it is not being dragged.
		/// </summary>
		private Vector3 m_editHaraCenter = Vector3.Zero;

		/// <summary>
		/// Time the up or down stick has been held since the last repeat step; reset to 0 when
		/// neither is held.
		/// </summary>
		private float m_pageRepeat;
		private Sprite m_ParamWaku;
		private Sprite m_ParamValue;
		private Sprite m_spUpCursor;
		private Sprite m_spDefault;
		private Sprite m_spApply;
		private Sprite m_spLStick;
		private Sprite m_spCostumeChange;
		private Sprite m_spZoom;
		private Actor m_editActor;

		/// <summary>
		/// While true, update_edit_mode skips item selection and adjustment, and draw_string draws
		/// nothing.
		/// </summary>
		private bool m_isDetailEdit;
		private int m_tshirtDetailEdit;
		/// <summary>
		/// Face texture index chosen by the stick; reset to 0 when the face texture slider is bound
		/// and by the X button.
		/// </summary>
		private int m_faceDetailEdit;
		private int m_editPrevStage;

		/// <summary>
		/// Draws the meter for a bound slider: frame, fill bar, two bobbing side arrows and the
		/// Default hint sprite, all offset from ofs.
		/// </summary>
		public void draw_param(Vector2 ofs, SpriteBatch batch, SpriteFont font, EditParam val)
		{
			m_ParamWaku.set_pos(ofs.X, ofs.Y);
			m_ParamWaku.set_scale(1f, 0.5f);
			m_ParamWaku.draw(ref batch);

			m_ParamValue.set_pos(ofs.X + 34, ofs.Y + 2f);
			// Uses Param.Value, which includes m_diff, so the bar can sit away from Edit. E.g. 1.5
			// in [0, 2] gives 0.75, and the fill is clamped to [0, 1] and drawn 192 pixels wide.
			float per = (val.Param.Value - (float)val.MinValue) / ((float)val.MaxValue - (float)val.MinValue);
			per = Math.Max(Math.Min(1f, per), 0f);
			m_ParamValue.width = (int)(257f * per);
			m_ParamValue.set_scale(1f, 0.5f);
			m_ParamValue.draw(ref batch);

			m_spUpCursor.set_scale(0.75f, 1.1f);
			Vector2 pos = ofs;
			// Left arrow bobs outward by up to 10 pixels with abs(sin(4t)); the right arrow below
			// mirrors it.
			pos.X += 32f - Math.Abs(FloatUtil.sinf(m_time * 4f)) * 10f;
			pos.Y += 20f;
			m_spUpCursor.pos = pos;
			m_spUpCursor.Rot = -90f;
			m_spUpCursor.draw_rot(ref batch);

			pos = ofs;
			pos.X += 317f + Math.Abs(FloatUtil.sinf(m_time * 4f)) * 10f;
			pos.Y += 20f;
			m_spUpCursor.pos = pos;
			m_spUpCursor.Rot = 90f;
			m_spUpCursor.draw_rot(ref batch);


			m_spDefault.set_pos(ofs.X + 34f, ofs.Y + 30f);
			m_spDefault.set_scale(0.7f, 0.7f);
			m_spDefault.draw(ref batch);
		}

		/// <summary>
		/// For action items the panel shows only the Apply hint at the same spot where the Default
		/// hint goes.
		/// </summary>
		public void draw_param_apply(Vector2 ofs, SpriteBatch batch, SpriteFont font, EditParam val)
		{
			m_spApply.set_pos(ofs.X + 34f, ofs.Y + 30f);
			m_spApply.set_scale(0.7f, 0.7f);
			m_spApply.draw(ref batch);
		}

		/// <summary>
		/// Loads UI sprites and picks each item's label from the table once, based on the current
		/// culture at call time.
		/// </summary>
		public void init()
		{
			m_ParamWaku = new Sprite("EDIT_METER");
			m_ParamValue = new Sprite("EDIT_METER_VALUE");
			m_spUpCursor = new LaSys.Sprite("UP_CURSOR");
			m_spDefault = new Sprite("Default");
			m_spApply = new Sprite("Apply");
			m_spLStick = new Sprite("ButtonLStick");
			m_spCostumeChange = new Sprite("CostumeChange");
			m_spZoom = new Sprite("Zoom");

			m_editItemName = new string[(int)EditItem.Max];
			for (int i = 0; i < (int)EditItem.Max; i++)
			{
				// Japanese UI culture selects the first label column; every other language gets
				// the English column.
				if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ja")
				{
					m_editItemName[i] = m_editParams[i].Name;
				}
				else
				{
					m_editItemName[i] = m_editParams[i].EnglishName;
				}
			}
		}

		/// <summary>
		/// Binds sliders by walking named windows and values under the actor's AvatarSystem window.
		/// Each level is null-checked, so a part the avatar lacks leaves its sliders unbound. Shape
		/// values are bound directly, so slider writes land in avatar data at once; colours,
		/// ambience, waist, pupil direction, breast, chin width and face texture go through proxies
		/// that apply_proc or the apply blocks copy over.
		/// </summary>
		public void init_edit_param(Actor actor)
		{
			Window win = actor.ActorWindow;
			Window avatarSys = win.find_window("AvatarSystem");

			// Ambience has no null checks; the code expects every avatar to carry CharAmbience as
			// a Vector3Obj.
			m_editCharAmbience = avatarSys.find_value("CharAmbience").m_value as Vector3Obj;
			m_editCharAmbienceR.Value = m_editCharAmbience.X;
			m_editCharAmbienceG.Value = m_editCharAmbience.Y;
			m_editCharAmbienceB.Value = m_editCharAmbience.Z;

			m_editParams[(int)EditItem.AmbienceR].Param = m_editCharAmbienceR;
			m_editParams[(int)EditItem.AmbienceG].Param = m_editCharAmbienceG;
			m_editParams[(int)EditItem.AmbienceB].Param = m_editCharAmbienceB;

			// 手のスケール
			Window windowHand = avatarSys.find_window("Hand");
			if (windowHand != null)
			{
				m_editParams[(int)EditItem.HandSize].Param = windowHand.find_value("JTeScaling").m_value as FloatObj;

				// 手の重み（指の太さ）
				Window windowHandB = windowHand.find_window("hand/handB");
				if (windowHandB != null)
				{
					Value valueLW = windowHandB.find_value("LinearWeight");
					if (valueLW != null)
					{
						m_editParams[(int)EditItem.FingerBoldness].Param = valueLW.m_value as FloatObj;
					}

					Window windowHandR = windowHandB.find_window("hand_r");
					if (windowHandR != null)
					{
						m_editBodyColorHandR = windowHandR.Tag as MD_MaterialData;
					}

					Window windowHandL = windowHandB.find_window("hand_l");
					if (windowHandL != null)
					{
						m_editBodyColorHandL = windowHandL.Tag as MD_MaterialData;
					}
				}
			}

			// 顔の全体：顔のサイズ
			Window windowFace = avatarSys.find_window("Face");
			if (windowFace != null)
			{
				m_editParams[(int)EditItem.FaceSize].Param = windowFace.find_value("SkJKaoDScaling").m_value as FloatObj;

				Window windowGaiHead = windowFace.find_window("gai_head");
				if (windowGaiHead != null)
				{
					m_editParams[(int)EditItem.Chin].Param = windowGaiHead.find_value("Shape20").m_value as FloatObj;					// あご
					m_editParams[(int)EditItem.ChinPull].Param = windowGaiHead.find_value("Shape29").m_value as FloatObj;				// 顎の前後
					m_editParams[(int)EditItem.ChinWidth].Param = windowGaiHead.find_value("Shape25").m_value as FloatObj;				// あご左右に伸ばす

					m_editParams[(int)EditItem.Nose].Param = windowGaiHead.find_value("Shape19").m_value as FloatObj;					// 鼻
					m_editParams[(int)EditItem.NoseHeight].Param = windowGaiHead.find_value("Shape28").m_value as FloatObj;				// 鼻位置
					m_editParams[(int)EditItem.NoseUp].Param = windowGaiHead.find_value("Shape26").m_value as FloatObj;					// 鼻向き
					m_editParams[(int)EditItem.NoseWidth].Param = windowGaiHead.find_value("Shape27").m_value as FloatObj;				// 鼻の広さ

					m_editParams[(int)EditItem.Cheeks].Param = windowGaiHead.find_value("Shape22").m_value as FloatObj;					// 頬
					m_editParams[(int)EditItem.Forehead].Param = windowGaiHead.find_value("Shape23").m_value as FloatObj;				// おでこ
					m_editParams[(int)EditItem.CheeksBulge].Param = windowGaiHead.find_value("Shape24").m_value as FloatObj;			// 頬の膨らみ
					m_editParams[(int)EditItem.MouseSize].Param = windowGaiHead.find_value("Shape30").m_value as FloatObj;				// 口の大きさ
					
					m_mouseSizeFace = windowGaiHead.find_value("Shape31").m_value as FloatObj;											// 顔の口調整用
					// A fresh proxy seeded from Shape31 rather than the shape itself, since one
					// slider must drive both the head and teeth shapes.
					m_editParams[(int)EditItem.ChinSkelWidth].Param = new FloatObj(m_mouseSizeFace.Value);								// あご骨格幅
					m_editParams[(int)EditItem.UpperLip].Param = windowGaiHead.find_value("Shape32").m_value as FloatObj;				// 上唇
				}

				Window windowGaiTooth = windowFace.find_window("gai_tooth_1");
				if (windowGaiTooth != null)
				{
					m_mouseSizeTooth = windowGaiTooth.find_value("Shape1").m_value as FloatObj;											// 歯の口調整用
				}

				Window windowFaceOnly = windowFace.find_window("face/beck_face");
				if (windowFaceOnly != null)
				{
					Window windowUVFace = windowFaceOnly.find_window("polymsh24");
					if (windowUVFace != null)
					{
						m_editBodyColorFace = windowUVFace.Tag as LaSys.MD_MaterialData;
					}
				}

				// 顔テクスチャ
				Window windowFaceUV = windowFace.find_window("face/beck_faceUV");
				if (windowFaceUV != null)
				{
					Window windowUVFace = windowFaceUV.find_window("polymsh24");
					if ( windowUVFace != null )
					{
						m_editFaceTex = windowUVFace.Tag as LaSys.MD_MaterialData;
						// Each bind creates a new proxy at index 0, so the face texture slider
						// returns to the first entry of s_face_name.
						m_editParams[(int)EditItem.FaceTexture].Param = new FloatObj(0f);
						m_faceDetailEdit = 0;
					}
				}
			}

			Window windowHair = avatarSys.find_window("Hair");
			if (windowHair != null)
			{
				// 座標変換：ヘア
				Window windowHairA = windowHair.find_window("hair/w_hairA");
				if (windowHairA != null)
				{
					// Shape3 on hairA is the hair length; modify_limit adjusts this slider's max
					// per avatar.
					m_editParams[(int)EditItem.HairLength].Param = windowHairA.find_value("Shape3").m_value as FloatObj;			// アバター固有：重みによる髪長

					Window windowShapeHairA = windowHairA.find_window("polymsh27");
					if (windowShapeHairA != null)
					{
						// The diffuse of hairA seeds the three hair colour proxies; hairB's
						// diffuse is only captured below and later overwritten with the same
						// colour.
						m_editHairColor = windowShapeHairA.find_value("DIFFUSE");
						Vector3Obj color = m_editHairColor.m_value as Vector3Obj;
						m_editHairColorR.Value = color.X;
						m_editHairColorG.Value = color.Y;
						m_editHairColorB.Value = color.Z;

						m_editParams[(int)EditItem.HairColorR].Param = m_editHairColorR;
						m_editParams[(int)EditItem.HairColorG].Param = m_editHairColorG;
						m_editParams[(int)EditItem.HairColorB].Param = m_editHairColorB;
					}
				}

				Window windowHairB = windowHair.find_window("hair/w_hairB");
				if (windowHairB != null)
				{
					Window windowShapeHairB = windowHairB.find_window("polymsh46");
					if (windowShapeHairB != null)
					{
						m_editHairColor2 = windowShapeHairB.find_value("DIFFUSE");
					}
				}
			}
			
			// 眉：厚さ
			Window windowMayu = avatarSys.find_window("Mayu");
			if (windowMayu != null)
			{
				Window windowMayuA = windowMayu.find_window("mayu/beck_mayuA");
				if (windowMayuA != null)
				{
					m_editParams[(int)EditItem.EyeBlow].Param = windowMayuA.find_value("LinearWeight").m_value as FloatObj;			// 眉の太さ
				}
			}

			// 体
			Window windowBody = avatarSys.find_window("Body");
			if ( windowBody != null )
			{
				Window windowTawasi = windowBody.find_window("TawasiData");
				if ( windowTawasi != null )
				{
					Window windowTawasiGSebo = windowTawasi.find_window("sk_sebo_g");
					if ( windowTawasiGSebo != null)
					{
						Value valueTawasiW = windowTawasiGSebo.find_value("Scaling");
						// The transform the waist proxy scales and the Scaling Z that seeds it
						// come from the same sk_sebo_g window.
						m_editWeistTransform = windowTawasiGSebo.Tag as LaTransformObj;
						m_editWeist.Value = (valueTawasiW.m_value as Vector3Obj).Value.Z;
						m_editParams[(int)EditItem.Weist].Param = m_editWeist;												// 上半身
					}
				}

				Window windowBodyA = windowBody.find_window("gai_girl_body");
				if (windowBodyA != null)
				{
					m_editParams[(int)EditItem.Foot].Param = windowBodyA.find_value("Shape0").m_value as FloatObj;				// 足の大きさ
					m_editParams[(int)EditItem.Calves].Param = windowBodyA.find_value("Shape2").m_value as FloatObj;			// ふくらはぎ
					// Breast is a proxy starting at 0 rather than Shape3 itself; apply_proc copies
					// it into m_editBreastL.
					m_editParams[(int)EditItem.Breast].Param = new FloatObj(0f);													// 胸の大きさ
					m_editBreastL = windowBodyA.find_value("Shape3").m_value as FloatObj;											// 胸の出っ張り具合 - 胸の大きさ
					m_editParams[(int)EditItem.BodyBoldness].Param = windowBodyA.find_value("Shape4").m_value as FloatObj;					// 胸板の厚み - 体の太さ
					// Shape5 is not bound to a slider; apply_proc derives it from the Shoulder
					// slider.
					m_editShoulder = windowBodyA.find_value("Shape5").m_value as FloatObj;											// 肩の落ち具合
					m_editParams[(int)EditItem.UnderBreast].Param = windowBodyA.find_value("Shape6").m_value as FloatObj;			// 下胸の位置
					m_editParams[(int)EditItem.Hip].Param = windowBodyA.find_value("Shape7").m_value as FloatObj;		// 尻
					m_editParams[(int)EditItem.ThighBoldness].Param = windowBodyA.find_value("Shape8").m_value as FloatObj;			// モモの太さ
					m_editParams[(int)EditItem.UpperArmBoldness].Param = windowBodyA.find_value("Shape9").m_value as FloatObj;			// 上腕の太さ
				}

				Window windowBoneLen = windowBody.find_window("boneLen");
				if ( windowBoneLen != null )
				{
					m_editParams[(int)EditItem.FaceLength].Param = windowBoneLen.find_value("OfsDHatA_X").m_value as FloatObj;		// 顎の下へ移動
					m_editParams[(int)EditItem.UpperArm].Param = windowBoneLen.find_value("ChnKataLen_X").m_value as FloatObj;	// 上腕の長さ
					m_editParams[(int)EditItem.Forearm].Param = windowBoneLen.find_value("ChnKataLen_Y").m_value as FloatObj;			// 前腕の長さ
					m_editParams[(int)EditItem.Thigh].Param = windowBoneLen.find_value("ChnMomoLen_X").m_value as FloatObj;		// モモの長さ
					m_editParams[(int)EditItem.Crural].Param = windowBoneLen.find_value("ChnMomoLen_Y").m_value as FloatObj;			// ひざの長さ
					m_editParams[(int)EditItem.Chest].Param = windowBoneLen.find_value("MuneLen_X").m_value as FloatObj;			// 胸の長さ
					m_editParams[(int)EditItem.Neck].Param = windowBoneLen.find_value("KubiDLen_X").m_value as FloatObj;			// 首の長さ
					m_editParams[(int)EditItem.Crotch].Param = windowBoneLen.find_value("OfsMataLen_Z").m_value as FloatObj;		// 股関節ボーンの場所
					m_editParams[(int)EditItem.Shoulder].Param = windowBoneLen.find_value("OfsSakoLen_Z").m_value as FloatObj;			// 肩幅
					m_editParams[(int)EditItem.ShoulderHeight].Param = windowBoneLen.find_value("OfsSakoLen_X").m_value as FloatObj;			// なで肩
				}

				Window windowBodyGirl = windowBody.find_window("body/women_body");
				if ( windowBodyGirl != null )
				{
					Window windowPolymsh = windowBodyGirl.find_window("polymsh34");
					if ( windowPolymsh != null )
					{
						// The body material is kept so the skin colour proxies can be written into
						// its diffuse, ambient and reflection.
						m_editBodyColorBody = windowPolymsh.Tag as MD_MaterialData;
						Value color = windowPolymsh.find_value("DIFFUSE");
						Vector3Obj val = color.m_value as Vector3Obj;
						m_editBodyColorR.Value = val.X;
						m_editBodyColorG.Value = val.Y;
						m_editBodyColorB.Value = val.Z;
						// Reflection is seeded from the body material; the face and hand materials
						// receive the same value when applied.
						m_editBodyColorRefl.Value = m_editBodyColorBody.m_reflection.Value;

						m_editParams[(int)EditItem.BodyColorR].Param = m_editBodyColorR;
						m_editParams[(int)EditItem.BodyColorG].Param = m_editBodyColorG;
						m_editParams[(int)EditItem.BodyColorB].Param = m_editBodyColorB;
						m_editParams[(int)EditItem.BodyColorRefl].Param = m_editBodyColorRefl;
					}
				}
			}

			Window windowEye = avatarSys.find_window("Eye");
			// Kept for modify_param_eye and, via the EyeTransform child, for apply_proc's
			// pupil-direction writes.
			m_editEyeWin = windowEye;
			if (windowEye != null)
			{
				Window windowEyeTrans = windowEye.find_window("EyeTransform");
				m_editEyeTransWin = windowEyeTrans;
				if (windowEyeTrans != null)
				{
					m_editParams[(int)EditItem.EyeDistance].Param = windowEyeTrans.find_value("EyeTrans0").m_value as FloatObj;	// 目の離れ具合
					m_editParams[(int)EditItem.EyeSize].Param = windowEyeTrans.find_value("EyeTrans1").m_value as FloatObj;		// 目の大きさ
					m_editParams[(int)EditItem.ShapedEye].Param = windowEyeTrans.find_value("EyeTrans2").m_value as FloatObj;	// つり目・たれ目
					m_editParams[(int)EditItem.EyePosition].Param = windowEyeTrans.find_value("EyeTrans3").m_value as FloatObj;	// 目の高さ
					m_editParams[(int)EditItem.EyeOpen].Param = windowEyeTrans.find_value("EyeTrans18").m_value as FloatObj;		// 目の開き具合
					m_editParams[(int)EditItem.EyeHeight].Param = windowEyeTrans.find_value("EyeTrans5").m_value as FloatObj;		// 目の縦幅
					// Pupil direction goes through a proxy seeded from EyeTrans6 so apply_proc can
					// mirror it onto both eyes.
					m_editEyeDir.Value = (windowEyeTrans.find_value("EyeTrans6").m_value as FloatObj).Value;
					m_editParams[(int)EditItem.PupilDir].Param = m_editEyeDir;														// 瞳孔の向き
					m_editParams[(int)EditItem.PupilSize].Param = windowEyeTrans.find_value("EyeTrans11").m_value as FloatObj;		// 瞳孔の大きさ
					m_editParams[(int)EditItem.PupilWidth].Param = windowEyeTrans.find_value("EyeTrans13").m_value as FloatObj;	// 瞳孔の横幅
				}

				// The array survives across calls, so later binds only fill sides still missing.
				if (m_eyeMaterial == null)
				{
					m_eyeMaterial = new MD_MaterialData[2][];
				}

				Window winOEyeL = windowEye.find_window("eye/o_eye_l");
				if (winOEyeL != null)
				{
					int id = (int)Right_Left.Left;
					// The model reference and its material snapshot are captured only when the
					// side has no snapshot yet; a later actor keeps the first model and materials
					// for that side.
					if (m_eyeMaterial[id] == null)
					{
						AtModel modeyeL = winOEyeL.Tag as AtModel;
						m_modelEyeL = modeyeL;

						m_eyeMaterial[id] = new MD_MaterialData[modeyeL.Materials.Length];

						for (int i = 0; i < modeyeL.Materials.Length; i++)
						{
							m_eyeMaterial[id][i] = new MD_MaterialData();
							m_eyeMaterial[id][i].copy(modeyeL.Materials[i]);
						}
					}
				}

				Window winOEyeR = windowEye.find_window("eye/o_eye_r");
				if (winOEyeR != null)
				{
					int id = (int)Right_Left.Right;
					if (m_eyeMaterial[id] == null)
					{
						AtModel modeyeR = winOEyeR.Tag as AtModel;
						m_modelEyeR = modeyeR;
						m_eyeMaterial[id] = new MD_MaterialData[modeyeR.Materials.Length];
						for (int i = 0; i < modeyeR.Materials.Length; i++)
						{
							m_eyeMaterial[id][i] = new MD_MaterialData();
							m_eyeMaterial[id][i].copy(modeyeR.Materials[i]);
						}
					}
				}

				// Eye colour and specular are offsets on the snapshot, so each bind resets them to
				// 0 to show the unmodified eyes.
				m_editEyeColorR.Value = 0f;
				m_editEyeColorG.Value = 0f;
				m_editEyeColorB.Value = 0f;
				m_editEyeSpecular.Value = 0f;

				m_editParams[(int)EditItem.EyeColorR].Param = m_editEyeColorR;
				m_editParams[(int)EditItem.EyeColorG].Param = m_editEyeColorG;
				m_editParams[(int)EditItem.EyeColorB].Param = m_editEyeColorB;
				m_editParams[(int)EditItem.EyeColorSpecular].Param = m_editEyeSpecular;
			}
		}

		/// <summary>
		/// Does nothing unless the array has exactly one slot per slider. Slots for unbound sliders
		/// are left as they were. Stored values are the sliders', without m_diff.
		/// </summary>
		public void store_edit_params(float[] values)
		{
			if (values.Length == m_editParams.Length)
			{
				for (int i = 0; i < values.Length; i++)
				{
					if (m_editParams[i].Param != null)
					{
						values[i] = m_editParams[i].Edit;
					}
				}
			}
		}
		/// <summary>
		/// Same length rule as store. Values go through set, so they are clamped and the current
		/// m_diff is added on top.
		/// </summary>
		public void load_edit_params(float[] values)
		{
			if (values.Length == m_editParams.Length)
			{
				for (int i = 0; i < values.Length; i++)
				{
					if (m_editParams[i].Param != null)
					{
						m_editParams[i].set(values[i]);
					}
				}
			}
		}

		/// <summary>
		/// Rebinds all sliders to the actor's current objects while keeping slider positions and
		/// defaults, then gives each bound slider an offset so its old position reproduces the
		/// avatar's own base shape.
		/// </summary>
		public void calc_default_diff(Actor actor)
		{
			// The flag must be cleared again before any normal bind, because Param's setter checks
			// it on every assignment.
			EditParam.ParamOnlyModify = true;
			init_edit_param(actor);
			EditParam.ParamOnlyModify = false;
			for (int i = 0; i < m_editParams.Length; i++)
			{
				if (m_editParams[i].Param != null)
				{
					m_editParams[i].calc_default_diff();
				}
			}
		}

		/// <summary>
		/// Writes every slider's value plus offset into its target and sets the skeleton's overall
		/// scale to 0.9.
		/// </summary>
		public void set_edited_edit(Actor actor)
		{
			foreach (EditParam edit in m_editParams)
			{
				edit.set_edit();
			}

			actor.Skeleton.SkelAllScale = 0.9f;
		}

		/// <summary>
		/// Resets every slider to its stored default, then applies the same 0.9 skeleton scale.
		/// </summary>
		public void set_default_edit(Actor actor)
		{
			foreach (EditParam edit in m_editParams)
			{
				edit.set_default();
			}

			actor.Skeleton.SkelAllScale = 0.9f;
		}

		/// <summary>
		/// スタイル変更したときに移動できるように
		/// 足をボーンの前後に押し出す。
		/// </summary>
		/// <param name="actor"></param>
		public void pose_offset_update(Actor actor)
		{
			// Skipped when the actor has no pose offsets.
			if (actor.PoseOffset != null)
			{
				// Ｚ前後への押し出す力
				float z = -Math.Min(0f, m_editParams[(int)EditItem.Shoulder].Param.Value) * 2f + Math.Max(0f, m_editParams[(int)EditItem.Crotch].Param.Value - 0.6f) * 2f - Math.Min(0f, m_editParams[(int)EditItem.BodyBoldness].Param.Value) * 0.25f + Math.Max(0f, m_editParams[(int)EditItem.ThighBoldness].Param.Value) * 0.25f;
				LaSys.Skeleton skel = actor.Skeleton;
				Vector3 top = skel.Nodes[1].m_matLocal.Translation;

				int skelIDX;
				Vector3 move;

				foreach (var off in actor.PoseOffset.m_ofsData)
				{
					skelIDX = off.m_skelID;
					// Direction is taken from node 1 to each offset node in the local XZ plane; Y
					// is dropped before normalising so the push is horizontal only.
					move = skel.Nodes[skelIDX].m_matLocal.Translation - top;
					move.Y = 0f;
					move.Normalize();
					off.m_ofs = move * z;						// 横に広げて透過しないように処置
				}
			}
		}

		/// <summary>
		/// Per-frame editor step for the main pad. Other pads drag pose bones: when the main pad is
		/// pad Two, pad One drives the hand bones (TTeR/TTeL), otherwise pad Two does; pad Three (or
		/// One, if Three is main) drives TKubi/THara.
		/// </summary>
		public void update_edit_mode(Actor actor, LaSys.Device.GamePadControl mainController)
		{
			// Fixed step of 1/60 s, so stick hold rates and repeat timing assume one call per 60
			// Hz frame.
			float delta = 1f / 60f;
			m_time += delta;
			LaSys.Device.GamePadControl state = mainController;
			// Runs before the slider loop so the per-frame clamp in update already uses this
			// avatar's hair length limit.
			modify_limit(actor);

			// Every bound slider re-clamps and rewrites its target each frame, so values changed
			// elsewhere are overwritten with the slider's.
			foreach (EditParam para in m_editParams)
			{
				para.update();
			}


			// Pose offsets are recomputed from the current sliders each frame and given full
			// weight.
			if ( actor.PoseOffset != null )
			{
				pose_offset_update( actor );
				actor.PoseOffset.Weight = 1f;
			}

			if (!m_isDetailEdit)
			{
				// 顔のテクスチャを変える
				if (m_editItem == EditItem.FaceTexture)
				{
					// X snaps back to the first texture; the stick steps one index per press, held
					// within 0..5.
					if (state.is_press(Buttons.X))
					{
						m_faceDetailEdit = 0;
						m_editParams[(int)m_editItem].set(m_faceDetailEdit);
					}

					if (state.is_press(Buttons.LeftThumbstickLeft))
					{
						m_faceDetailEdit = System.Math.Max(m_faceDetailEdit - 1, 0);
						m_editParams[(int)m_editItem].set(m_faceDetailEdit);
					}
					else if (state.is_press(Buttons.LeftThumbstickRight))
					{
						m_faceDetailEdit = System.Math.Min(m_faceDetailEdit + 1, s_face_name.Length - 1);
						m_editParams[(int)m_editItem].set(m_faceDetailEdit);
					}
				}
				else if (m_editItem == EditItem.RamdomNormal)
				{
					// A triggers the action: sliders are pushed, randomised within their random
					// ranges, then fully applied including material merge and bone lengths.
					if (state.is_press(Buttons.A))
					{
						set_edited_edit(actor);

						foreach (EditParam edit in m_editParams)
						{
							edit.ramdom();
						}

						apply_edit_mode(actor, false);
					}
				}
				else if (m_editItem == EditItem.RamdomLarge)
				{
					if (state.is_press(Buttons.A))
					{
						set_edited_edit(actor);

						foreach (EditParam edit in m_editParams)
						{
							edit.ramdom_unlimited();
						}

						apply_edit_mode(actor, false);
					}
				}
				else if (m_editItem == EditItem.SetDefault)
				{
					if (state.is_press(Buttons.A))
					{
						set_default_edit(actor);

						apply_edit_mode(actor, false);
					}
				}
				else
				{
					// Holding steps the slider every frame by its m_move; X restores the stored
					// default.
					if (state.is_hold(Buttons.LeftThumbstickLeft))
					{
						m_editParams[(int)m_editItem].sub();
					}
					else if (state.is_hold(Buttons.LeftThumbstickRight))
					{
						m_editParams[(int)m_editItem].add();
					}

					if (state.is_press(Buttons.X))
					{
						m_editParams[(int)m_editItem].set_default();
					}
				}

				/// ページ上下
				if (state.is_press(Buttons.LeftThumbstickUp) || state.is_hold(Buttons.LeftThumbstickUp) && m_pageRepeat > REPEAT_TIME)
				{
					// A press moves at once. While held, m_pageRepeat gathers delta and each step
					// once it passes REPEAT_TIME subtracts it. From a press at 0 it drops to -0.1,
					// so the first repeat comes after about 0.2 s and later ones about every 0.1
					// s. Up wins over down, and the camera retargets to the new row's skeleton
					// node.
					m_editItem = (EditItem)System.Math.Max(0, (int)m_editItem - 1);
					Application.Scene.ViewCamera.Target = actor.Skeleton.Nodes[m_editParams[(int)m_editItem].SkeletonIndex];
					Application.Scene.ViewCamera.change_target(2f, 0f,
																2f, 0f,
																2f, 0f,
																2f, 0f);
					m_pageRepeat -= REPEAT_TIME;
				}
				else if (state.is_hold(Buttons.LeftThumbstickUp))
				{
					m_pageRepeat += delta;
				}
				else if (state.is_press(Buttons.LeftThumbstickDown) || state.is_hold(Buttons.LeftThumbstickDown) && m_pageRepeat > REPEAT_TIME)
				{
					// Selection is clamped to 0..Max-1 with no wrapping; the action rows at the
					// end are reachable.
					m_editItem = (EditItem)System.Math.Min((int)EditItem.Max - 1, (int)m_editItem + 1);
					Application.Scene.ViewCamera.Target = actor.Skeleton.Nodes[m_editParams[(int)m_editItem].SkeletonIndex];
					Application.Scene.ViewCamera.change_target(2f, 0f,
																2f, 0f,
																2f, 0f,
																2f, 0f);
					m_pageRepeat -= REPEAT_TIME;
				}
				else if (state.is_hold(Buttons.LeftThumbstickDown))
				{
					m_pageRepeat += delta;
				}
				else
				{
					// Releasing both directions clears the accumulator so the next hold starts
					// fresh.
					m_pageRepeat = 0f;
				}
			}

			// Copies proxies into the avatar each frame, including while detail edit is active.
			apply_proc(actor);

			// The texture is swapped only when the selected index's name differs from the current
			// one, so a held value does not reload it each frame; the float is truncated, so 2.9
			// gives index 2.
			if (m_editItem == EditItem.FaceTexture)
			{
				int id = (int)m_editParams[(int)EditItem.FaceTexture].Param.Value;
				if (m_editFaceTex.m_texName != s_face_name[id])
				{
					m_editFaceTex.m_texName = s_face_name[id];
					m_editFaceTex.m_tex2D = (Texture2D)TextureList.get(m_editFaceTex.m_texName);
				}
			}

			{
				// The hand-drag pad is pad One when the main pad is Two and pad Two otherwise, so
				// the editing pad never doubles as the hand pad.
				LaSys.Device.GamePadControl stateT = mainController == GamePadControlList.get_game_pad(PlayerIndex.Two) ? GamePadControlList.get_game_pad(PlayerIndex.One) : GamePadControlList.get_game_pad(PlayerIndex.Two);

				// Waist scales X and Z while leaving Y at 1, e.g. 1.3 widens the torso by 30 %
				// without lengthening it.
				FloatObj editStyleHip = m_editParams[(int)EditItem.Weist].Param;
				if (editStyleHip != null)
				{
					Vector3 scale = Vector3.One;
					scale.X = editStyleHip.Value;
					scale.Z = editStyleHip.Value;
					m_editWeistTransform.m_scl.Value = scale;
					m_editWeistTransform.calc_matrix();
				}

				// The next blocks mirror apply_edit_mode so hair, eye and skin edits show every
				// frame without a full apply.
				actor.AvatarControl.modify_param_eye( m_editEyeWin, null );

				// The same RGB goes into both hair meshes, and each mesh's parent window is
				// refreshed.
				if ( m_editHairColor != null )
				{
					var cR_hari = m_editHairColor.m_value as Vector3Obj;
					cR_hari.X = m_editHairColorR.Value;
					cR_hari.Y = m_editHairColorG.Value;
					cR_hari.Z = m_editHairColorB.Value;

					actor.AvatarControl.modify_param_object( m_editHairColor.Parent, null );
				}
				if ( m_editHairColor2 != null )
				{
					var cR_hari = m_editHairColor2.m_value as Vector3Obj;
					cR_hari.X = m_editHairColorR.Value;
					cR_hari.Y = m_editHairColorG.Value;
					cR_hari.Z = m_editHairColorB.Value;

					actor.AvatarControl.modify_param_object( m_editHairColor2.Parent, null );
				}

				{
					// Each eye material gets the snapshot's reflection and specular plus the
					// specular offset; diffuse gets the colour offset except on the two meshes
					// named in the condition, which keep their previous diffuse.
					AtModel model = m_modelEyeL;
					var matData = m_eyeMaterial[ (int)Right_Left.Left ];

					for ( int i = 0; i < model.Materials.Length; i++ )
					{
						model.Materials[i].m_reflection.Value = matData[i].m_reflection.Value + m_editEyeSpecular.Value;
						model.Materials[i].m_specular.Value = matData[i].m_specular.Value + Vector3.One * m_editEyeSpecular.Value;
						if ( ( model.Model.Meshes[i].Name != "o_eye_ldoukou" )
						  && ( model.Model.Meshes[i].Name != "o_eye_l" ) )
						{
							Vector3 dif = matData[i].m_diffuse.Value;
							dif.X += m_editEyeColorR.Value;
							dif.Y += m_editEyeColorG.Value;
							dif.Z += m_editEyeColorB.Value;

							model.Materials[i].m_diffuse.Value = dif;
						}
					}
				}
				{
					AtModel model = m_modelEyeR;
					MD_MaterialData[] matData = m_eyeMaterial[ (int)Right_Left.Right ];

					for ( int i = 0; i < model.Materials.Length; i++ )
					{
						model.Materials[i].m_reflection.Value = matData[i].m_reflection.Value + m_editEyeSpecular.Value;
						model.Materials[i].m_specular.Value = matData[i].m_specular.Value + Vector3.One * m_editEyeSpecular.Value;
						if ( ( model.Model.Meshes[i].Name != "o_eye_rdoukou" )
						  && ( model.Model.Meshes[i].Name != "o_eye_r" ) )
						{
							Vector3 dif = matData[i].m_diffuse.Value;
							dif.X += m_editEyeColorR.Value;
							dif.Y += m_editEyeColorG.Value;
							dif.Z += m_editEyeColorB.Value;

							model.Materials[i].m_diffuse.Value = dif;
						}
					}
				}

				// Skin colour goes into both diffuse and ambient of the body, face and both hand
				// materials, plus a shared reflection value; unbound materials are skipped.
				if ( m_editBodyColorBody != null)
				{
					MD_MaterialData mat = m_editBodyColorBody;

					mat.m_diffuse.X = m_editBodyColorR.Value;
					mat.m_diffuse.Y = m_editBodyColorG.Value;
					mat.m_diffuse.Z = m_editBodyColorB.Value;
					mat.m_ambient.X = m_editBodyColorR.Value;
					mat.m_ambient.Y = m_editBodyColorG.Value;
					mat.m_ambient.Z = m_editBodyColorB.Value;
					mat.m_reflection.Value = m_editBodyColorRefl.Value;
				}
				if (m_editBodyColorFace != null)
				{
					MD_MaterialData mat = m_editBodyColorFace;

					mat.m_diffuse.X = m_editBodyColorR.Value;
					mat.m_diffuse.Y = m_editBodyColorG.Value;
					mat.m_diffuse.Z = m_editBodyColorB.Value;
					mat.m_ambient.X = m_editBodyColorR.Value;
					mat.m_ambient.Y = m_editBodyColorG.Value;
					mat.m_ambient.Z = m_editBodyColorB.Value;
					mat.m_reflection.Value = m_editBodyColorRefl.Value;
				}
				if (m_editBodyColorHandR != null)
				{
					MD_MaterialData mat = m_editBodyColorHandR;

					mat.m_diffuse.X = m_editBodyColorR.Value;
					mat.m_diffuse.Y = m_editBodyColorG.Value;
					mat.m_diffuse.Z = m_editBodyColorB.Value;
					mat.m_ambient.X = m_editBodyColorR.Value;
					mat.m_ambient.Y = m_editBodyColorG.Value;
					mat.m_ambient.Z = m_editBodyColorB.Value;
					mat.m_reflection.Value = m_editBodyColorRefl.Value;
				}
				if (m_editBodyColorHandL != null)
				{
					MD_MaterialData mat = m_editBodyColorHandL;

					mat.m_diffuse.X = m_editBodyColorR.Value;
					mat.m_diffuse.Y = m_editBodyColorG.Value;
					mat.m_diffuse.Z = m_editBodyColorB.Value;
					mat.m_ambient.X = m_editBodyColorR.Value;
					mat.m_ambient.Y = m_editBodyColorG.Value;
					mat.m_ambient.Z = m_editBodyColorB.Value;
					mat.m_reflection.Value = m_editBodyColorRefl.Value;
				}

				// Runs after all material writes so the merged copy reflects this frame's colours.
				actor.AttachContext.merge_mesh_material_copy();
				// The neck and belly pad is pad One when the main pad is Three and pad Three
				// otherwise.
				LaSys.Device.GamePadControl stateT3 = mainController == GamePadControlList.get_game_pad(PlayerIndex.Three) ? GamePadControlList.get_game_pad(PlayerIndex.One) : GamePadControlList.get_game_pad(PlayerIndex.Three);
				actor.AvatarControl.modify_param_bone_len(null, null);

				// Scale from stick deflection to world units per frame: full deflection moves a
				// bone 0.1 along the camera axis.
				const float cReciDivUnit = 0.1f;

				// Dragging starts on any stick direction and ends on the stick click, which also
				// clears m_move. Left and right sticks control separate bones.
				if (actor.PoseControl != null)
				{
					Camera camMain = Application.Scene.ActiveCamera;
					var moveB0 = actor.PoseControl.m_moveBone[(int)PoseControl.EMoveBone.TTeR];

					// 調整中
					if (stateT.is_press(Buttons.LeftThumbstickDown)
					 || stateT.is_press(Buttons.LeftThumbstickUp)
					 || stateT.is_press(Buttons.LeftThumbstickLeft)
					 || stateT.is_press(Buttons.LeftThumbstickRight))
					{
						moveB0.m_drag = true;
					}

					if (moveB0.m_drag)
					{
						Matrix cameraInv;
						// The inverse view matrix's Right and Up are the camera's axes in world
						// space, so stick right and up move the bone as seen on screen.
						Matrix.Invert(ref camMain.m_view, out cameraInv);
						var moveDir = Vector3.Zero;
						moveDir += cameraInv.Right * stateT.CurrentState.ThumbSticks.Left.X;
						moveDir += cameraInv.Up * stateT.CurrentState.ThumbSticks.Left.Y;

						moveB0.m_movePos += moveDir * cReciDivUnit;
					}
					// 調整終了
					if (stateT.is_press(Buttons.LeftStick))
					{
						moveB0.m_drag = false;
						moveB0.m_move = false;
					}

					actor.PoseControl.m_moveBone[(int)PoseControl.EMoveBone.TTeR] = moveB0;

					var moveB1 = actor.PoseControl.m_moveBone[(int)PoseControl.EMoveBone.TTeL];

					// 調整中
					if (stateT.is_press(Buttons.RightThumbstickDown)
					 || stateT.is_press(Buttons.RightThumbstickUp)
					 || stateT.is_press(Buttons.RightThumbstickLeft)
					 || stateT.is_press(Buttons.RightThumbstickRight))
					{
						moveB1.m_drag = true;
					}

					if (moveB1.m_drag)
					{
						Matrix cameraInv;
						Matrix.Invert(ref camMain.m_view, out cameraInv);
						var moveDir = Vector3.Zero;
						moveDir += cameraInv.Right * stateT.CurrentState.ThumbSticks.Right.X;
						moveDir += cameraInv.Up * stateT.CurrentState.ThumbSticks.Right.Y;

						moveB1.m_movePos += moveDir * cReciDivUnit;
					}
					// 調整終了
					if (stateT.is_press(Buttons.RightStick))
					{
						moveB1.m_drag = false;
						moveB1.m_move = false;
					}

					actor.PoseControl.m_moveBone[(int)PoseControl.EMoveBone.TTeL] = moveB1;

					var moveB2 = actor.PoseControl.m_moveBone[(int)PoseControl.EMoveBone.TKubi];

					// 調整中
					if (stateT3.is_press(Buttons.LeftThumbstickDown)
					 || stateT3.is_press(Buttons.LeftThumbstickUp)
					 || stateT3.is_press(Buttons.LeftThumbstickLeft)
					 || stateT3.is_press(Buttons.LeftThumbstickRight))
					{
						moveB2.m_drag = true;
					}

					if (moveB2.m_drag)
					{
						Matrix cameraInv;
						Matrix.Invert(ref camMain.m_view, out cameraInv);
						var moveDir = Vector3.Zero;
						moveDir += cameraInv.Right * stateT3.CurrentState.ThumbSticks.Left.X;
						moveDir += cameraInv.Up * stateT3.CurrentState.ThumbSticks.Left.Y;

						moveB2.m_movePos += moveDir * cReciDivUnit;
					}
					// 調整終了
					if (stateT3.is_press(Buttons.LeftStick))
					{
						moveB2.m_drag = false;
						moveB2.m_move = false;
					}

					actor.PoseControl.m_moveBone[(int)PoseControl.EMoveBone.TKubi] = moveB2;

					var moveB6 = actor.PoseControl.m_moveBone[(int)PoseControl.EMoveBone.THara];

					// 調整中
					if (stateT3.is_press(Buttons.RightThumbstickDown)
					 || stateT3.is_press(Buttons.RightThumbstickUp)
					 || stateT3.is_press(Buttons.RightThumbstickLeft)
					 || stateT3.is_press(Buttons.RightThumbstickRight))
					{
						moveB6.m_drag = true;
					}

					if (moveB6.m_drag)
					{
						Matrix cameraInv;
						Matrix.Invert(ref camMain.m_view, out cameraInv);
						var moveDir = Vector3.Zero;
						moveDir += cameraInv.Right * stateT3.CurrentState.ThumbSticks.Right.X;
						moveDir += cameraInv.Up * stateT3.CurrentState.ThumbSticks.Right.Y;

						moveB6.m_movePos += moveDir * cReciDivUnit;

						// Keeps the belly bone within distance 1 of where the drag began; e.g.
						// centre at the origin and a position of (1.2, 0.5, 0), length 1.3, is
						// pulled back to about (0.923, 0.385, 0).
						Vector3 fromCenter = moveB6.m_movePos - m_editHaraCenter;
						if (fromCenter.Length() > 1f)
						{
							fromCenter.Normalize();
							moveB6.m_movePos = m_editHaraCenter + fromCenter * 1f;
						}
					}
					else
					{
						m_editHaraCenter = moveB6.m_movePos;
					}
					// 調整終了
					if (stateT3.is_press(Buttons.RightStick))
					{
						moveB6.m_drag = false;
						moveB6.m_move = false;
					}

					actor.PoseControl.m_moveBone[(int)PoseControl.EMoveBone.THara] = moveB6;
				}

				// Triggers switch to the previous or next avatar. On success the shared
				// Application.EditMode rebinds with offsets, the weapon flag is set from the stage
				// mode, and everything is re-applied.
				if (state.is_press(Buttons.LeftTrigger))
				{
					if (Operation.key_event_avatar_change_prev(actor))
					{
						Application.EditMode.calc_default_diff(actor);
						Application.has_weapon(actor, Application.StageMode != StageMode.StatusOpenSim);
						apply_edit_mode(actor, false);
					}
				}
				else if (state.is_press(Buttons.RightTrigger))
				{
					if (Operation.key_event_avatar_change_next(actor))
					{
						Application.EditMode.calc_default_diff(actor);
						Application.has_weapon(actor, Application.StageMode != StageMode.StatusOpenSim);
						apply_edit_mode(actor, false);
					}
				}
			}
		}

		/// <summary>
		/// Avatars 1 and 4 cap hair length at 1, all others at 3; the slider's update then clamps
		/// into the new range.
		/// </summary>
		public void modify_limit(Actor actor)
		{
			if ((actor.AvatarID == 1) || (actor.AvatarID == 4))
			{
				m_editParams[(int)EditItem.HairLength].MaxValue = 1f;
			}
			else
			{
				m_editParams[(int)EditItem.HairLength].MaxValue = 3f;
			}
		}

		/// <summary>
		/// Copies proxy sliders into avatar values that cannot be bound directly, then scales both
		/// eye models and mirrors pupil direction.
		/// </summary>
		public void apply_proc(Actor actor)
		{
			m_editCharAmbience.X = m_editCharAmbienceR.Value;
			m_editCharAmbience.Y = m_editCharAmbienceG.Value;
			m_editCharAmbience.Z = m_editCharAmbienceB.Value;

			// The breast, chin width and shoulder values come from sliders bound in
			// init_edit_param, and the eye models and EyeTransform window must be set too, since
			// nothing here checks for null.
			float breast = m_editParams[(int)EditItem.Breast].Param.Value;
			m_editBreastL.Value = breast;
			m_mouseSizeFace.Value = m_editParams[(int)EditItem.ChinSkelWidth].Param.Value;
			m_mouseSizeTooth.Value = m_editParams[(int)EditItem.ChinSkelWidth].Param.Value;
			// Shoulder Width feeds the slope shape amplified five times; e.g. -0.3 gives -1.5.
			m_editShoulder.Value = m_editParams[(int)EditItem.Shoulder].Param.Value * 5f;

			// 目の拡大縮小処理
			Vector3 scale = Vector3.One;
			// Larger EyeSize shrinks the eye models in X and Y only, e.g. 1.5 gives 0.85 and -1.5
			// gives 1.15, with Z left at 1.
			scale.X = 1f - m_editParams[(int)EditItem.EyeSize].Param.Value * 0.1f;
			scale.Y = 1f - m_editParams[(int)EditItem.EyeSize].Param.Value * 0.1f;

			m_modelEyeL.m_transformObj.Scale = scale;
			m_modelEyeL.m_transformObj.calc_matrix();
			m_modelEyeR.m_transformObj.Scale = scale;
			m_modelEyeR.m_transformObj.calc_matrix();

			FloatObj eyeDirL = m_editEyeTransWin.find_value("EyeTrans6").m_value as FloatObj;
			if (eyeDirL != null)
			{
				eyeDirL.Value = m_editEyeDir.Value;
			}
			FloatObj eyeDirR = m_editEyeTransWin.find_value("EyeTrans8").m_value as FloatObj;
			if (eyeDirR != null)
			{
				// The right eye gets the negated direction so both pupils turn symmetrically about
				// the face.
				eyeDirR.Value = -m_editEyeDir.Value;
			}
		}

		/// <summary>
		/// Pushes all current edits into the avatar at once. With valueLinkOnly true it only
		/// re-links proxies and materials, skipping the slider write, the material merge and the
		/// bone-length update.
		/// </summary>
		public void apply_edit_mode(Actor actor, bool valueLinkOnly)
		{
			if (!valueLinkOnly)
			{
				set_edited_edit(actor);
			}

			pose_offset_update( actor );

			apply_proc(actor);

			// Unlike update_edit_mode, the texture is checked whichever item is selected, so
			// randomise and default pick up face texture changes.
			int id = (int)m_editParams[(int)EditItem.FaceTexture].Param.Value;
			if (m_editFaceTex.m_texName != s_face_name[id])
			{
				m_editFaceTex.m_texName = s_face_name[id];
				m_editFaceTex.m_tex2D = (Texture2D)TextureList.get(m_editFaceTex.m_texName);
			}

			FloatObj editStyleHip = m_editParams[(int)EditItem.Weist].Param;
			if (editStyleHip != null)
			{
				Vector3 scale = Vector3.One;
				scale.X = editStyleHip.Value;
				scale.Z = editStyleHip.Value;
				m_editWeistTransform.m_scl.Value = scale;
				m_editWeistTransform.calc_matrix();
			}

			actor.AvatarControl.modify_param_eye( m_editEyeWin, null );

			if (m_editHairColor != null)
			{
				var cR_hari = m_editHairColor.m_value as Vector3Obj;
				cR_hari.X = m_editHairColorR.Value;
				cR_hari.Y = m_editHairColorG.Value;
				cR_hari.Z = m_editHairColorB.Value;

				actor.AvatarControl.modify_param_object( m_editHairColor.Parent, null );
			}
			if (m_editHairColor2 != null)
			{
				var cR_hari = m_editHairColor2.m_value as Vector3Obj;
				cR_hari.X = m_editHairColorR.Value;
				cR_hari.Y = m_editHairColorG.Value;
				cR_hari.Z = m_editHairColorB.Value;

				actor.AvatarControl.modify_param_object( m_editHairColor2.Parent, null );
			}

			{
				AtModel model = m_modelEyeL;
				var matData = m_eyeMaterial[ (int)Right_Left.Left ];

				for ( int i = 0; i < model.Materials.Length; i++ )
				{
					model.Materials[i].m_reflection.Value = matData[i].m_reflection.Value + m_editEyeSpecular.Value;
					model.Materials[i].m_specular.Value = matData[i].m_specular.Value + Vector3.One * m_editEyeSpecular.Value;
					if ( ( model.Model.Meshes[i].Name != "o_eye_ldoukou" )
					  && ( model.Model.Meshes[i].Name != "o_eye_l" ) )
					{
						Vector3 dif = matData[i].m_diffuse.Value;
						dif.X += m_editEyeColorR.Value;
						dif.Y += m_editEyeColorG.Value;
						dif.Z += m_editEyeColorB.Value;

						model.Materials[i].m_diffuse.Value = dif;
					}
				}
			}
			{
				AtModel model = m_modelEyeR;
				MD_MaterialData[] matData = m_eyeMaterial[ (int)Right_Left.Right ];

				for ( int i = 0; i < model.Materials.Length; i++ )
				{
					model.Materials[i].m_reflection.Value = matData[i].m_reflection.Value + m_editEyeSpecular.Value;
					model.Materials[i].m_specular.Value = matData[i].m_specular.Value + Vector3.One * m_editEyeSpecular.Value;
					if ( ( model.Model.Meshes[i].Name != "o_eye_rdoukou" )
					  && ( model.Model.Meshes[i].Name != "o_eye_r" ) )
					{
						Vector3 dif = matData[i].m_diffuse.Value;
						dif.X += m_editEyeColorR.Value;
						dif.Y += m_editEyeColorG.Value;
						dif.Z += m_editEyeColorB.Value;

						model.Materials[i].m_diffuse.Value = dif;
					}
				}
			}

			if (m_editBodyColorBody != null)
			{
				MD_MaterialData mat = m_editBodyColorBody;

				mat.m_diffuse.X = m_editBodyColorR.Value;
				mat.m_diffuse.Y = m_editBodyColorG.Value;
				mat.m_diffuse.Z = m_editBodyColorB.Value;
				mat.m_ambient.X = m_editBodyColorR.Value;
				mat.m_ambient.Y = m_editBodyColorG.Value;
				mat.m_ambient.Z = m_editBodyColorB.Value;
				mat.m_reflection.Value = m_editBodyColorRefl.Value;
			}
			if (m_editBodyColorFace != null)
			{
				MD_MaterialData mat = m_editBodyColorFace;

				mat.m_diffuse.X = m_editBodyColorR.Value;
				mat.m_diffuse.Y = m_editBodyColorG.Value;
				mat.m_diffuse.Z = m_editBodyColorB.Value;
				mat.m_ambient.X = m_editBodyColorR.Value;
				mat.m_ambient.Y = m_editBodyColorG.Value;
				mat.m_ambient.Z = m_editBodyColorB.Value;
				mat.m_reflection.Value = m_editBodyColorRefl.Value;
			}
			if (m_editBodyColorHandR != null)
			{
				MD_MaterialData mat = m_editBodyColorHandR;

				mat.m_diffuse.X = m_editBodyColorR.Value;
				mat.m_diffuse.Y = m_editBodyColorG.Value;
				mat.m_diffuse.Z = m_editBodyColorB.Value;
				mat.m_ambient.X = m_editBodyColorR.Value;
				mat.m_ambient.Y = m_editBodyColorG.Value;
				mat.m_ambient.Z = m_editBodyColorB.Value;
				mat.m_reflection.Value = m_editBodyColorRefl.Value;
			}
			if (m_editBodyColorHandL != null)
			{
				MD_MaterialData mat = m_editBodyColorHandL;

				mat.m_diffuse.X = m_editBodyColorR.Value;
				mat.m_diffuse.Y = m_editBodyColorG.Value;
				mat.m_diffuse.Z = m_editBodyColorB.Value;
				mat.m_ambient.X = m_editBodyColorR.Value;
				mat.m_ambient.Y = m_editBodyColorG.Value;
				mat.m_ambient.Z = m_editBodyColorB.Value;
				mat.m_reflection.Value = m_editBodyColorRefl.Value;
			}

			// The merge and bone-length refresh are the heavier steps and run only for a full
			// apply.
			if (!valueLinkOnly)
			{
				actor.AttachContext.merge_mesh_material_copy();
				actor.AvatarControl.modify_param_bone_len(null, null);
			}
		}

		/// <summary>
		/// Draws the scrolling item list, the panel for the selected item and control hints;
		/// nothing is drawn in detail edit.
		/// </summary>
		public void draw_string(SpriteBatch spriteBatch)
		{
			if (!m_isDetailEdit)
			{
				Vector2 pos = Vector2.Zero;
				pos.X = 100f;

				// Start offset pulls earlier items upward so the selected label always lands at y
				// 376: each of the index rows before it adds 32.
				pos.Y = 376f - 32f * (int)m_editItem;
				for (int i = 0; i < (int)EditItem.Max; i++)
				{
					if (i == (int)m_editItem)
					{
						SpriteFontUtil.DrawStringBorder(spriteBatch, Application.EditParamFont, m_editItemName[i], pos, 1.5f, 2f);
						// The selected label is drawn at 1.5 scale and leaves a 64-pixel gap below
						// it instead of 32.
						pos.Y += 64f;
					}
					else
					{
						// Labels fade with distance from the selection: 3 rows away gives alpha
						// 0.5 (byte 127), and 6 or more rows away are not drawn.
						float alpha = 1f - System.Math.Min( 1f, System.Math.Abs( i - (int)m_editItem ) / 6f );
						if ( alpha > 0f )
						{
							SpriteFontUtil.DrawStringBorder(
								spriteBatch, Application.EditParamFont, m_editItemName[i],
								pos, Vector2.One * 0.8f, 2f, (byte)( alpha * 255 ), 0f );
						}
						pos.Y += 32f;
					}
				}

				Vector2 ofs = Vector2.Zero;
				ofs.X = 100f;
				ofs.Y = 100f;
				// Bound sliders show the meter; action items, whose Param stays null, show the
				// Apply hint.
				if (m_editParams[(int)m_editItem].Param != null)
				{
					draw_param(ofs, spriteBatch, Application.Font, m_editParams[(int)m_editItem]);
				}
				else
				{
					draw_param_apply(ofs, spriteBatch, Application.Font, m_editParams[(int)m_editItem]);
				}

				// 件数変更
				m_spUpCursor.set_scale(1.5f, 1.5f);

				Vector2 posTriangle = Vector2.Zero;
				posTriangle.X = 200;
				// Up and down arrows above and below the list bob by up to 20 pixels outward in
				// time with the meter arrows.
				posTriangle.Y = 224 - Math.Abs(FloatUtil.sinf(m_time * 4f)) * 20f;
				m_spUpCursor.pos = posTriangle;
				m_spUpCursor.Rot = 0f;
				m_spUpCursor.draw_rot(ref spriteBatch);


				posTriangle.X = 200;
				posTriangle.Y = 640 + Math.Abs(FloatUtil.sinf(m_time * 4f)) * 20f;
				m_spUpCursor.pos = posTriangle;
				m_spUpCursor.Rot = 180f;
				m_spUpCursor.draw_rot(ref spriteBatch);

				// Stick hint at a fixed screen spot, with four arrows 40 to 44 pixels out, bobbing
				// in time with the others.
				Vector2 posLStick = Vector2.Zero;
				posLStick.X = 1050f;
				posLStick.Y = 450f;
				m_spLStick.pos = posLStick;
				m_spLStick.draw(ref spriteBatch);

				m_spUpCursor.set_scale(0.6f, 1f);
				m_spUpCursor.pos = posLStick + Vector2.UnitY * (40 + Math.Abs(FloatUtil.sinf(m_time * 4f)) * 4f);
				m_spUpCursor.Rot = 180f;
				m_spUpCursor.draw_rot(ref spriteBatch);

				m_spUpCursor.pos = posLStick - Vector2.UnitY * (40 + Math.Abs(FloatUtil.sinf(m_time * 4f)) * 4f);
				m_spUpCursor.Rot = 0f;
				m_spUpCursor.draw_rot(ref spriteBatch);

				m_spUpCursor.pos = posLStick - Vector2.UnitX * (40 + Math.Abs(FloatUtil.sinf(m_time * 4f)) * 4f);
				m_spUpCursor.Rot = -90f;
				m_spUpCursor.draw_rot(ref spriteBatch);

				m_spUpCursor.pos = posLStick + Vector2.UnitX * (40 + Math.Abs(FloatUtil.sinf(m_time * 4f)) * 4f);
				m_spUpCursor.Rot = 90f;
				m_spUpCursor.draw_rot(ref spriteBatch);

				// Fixed icons for the costume change and zoom controls at the top right.
				m_spCostumeChange.set_pos(1150, 100);
				m_spCostumeChange.draw(ref spriteBatch);

				m_spZoom.set_pos(1152, 160);
				m_spZoom.draw(ref spriteBatch);
			}
		}
	}
}
