/*
 * Runs the avatar editor for one actor. It builds a tree of inspector windows whose values feed
 * the actor's skeleton, attach context and part models, and hooks their events to handlers that
 * push edits back and rebuild or refresh the merged mesh. Part models are listed per PARTS_KIND
 * folder and kept in m_partsModel. init_avatar_interface must run first; create_interface then
 * adds a model window for each loaded model under its part window. Presets come either by name,
 * from a character book or an .avb file, or by position, from the StoredWindow snapshot kept with
 * each cached MergeModel in StoredMergeModel. The operator, attach and load routines find their
 * targets by walking window parents and Tags, so they rely on the nesting built here: part, model,
 * Transform, Operator, then the op windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using LaSys;
using LaSys.Device;
using static LaSys.WindowSys;
using static ActionGame.SkeletonAvatar;


namespace ActionGame.Editor
{
  public partial class AvatarControl
  {
    private static BoneInfo s_boneInfo = new BoneInfo();

    /// <summary>
    /// Handlers reach the skeleton, the attach context and the save folder through this actor. In
    /// the code shown it is only assigned in the constructor.
    /// </summary>
    private Actor m_actor;
    private ContentManager m_content;
    /// <summary>
    /// Holds the models found for each part kind. The two init_model_load methods add to these
    /// lists, and create_interface and invisible read them.
    /// </summary>
    private List<List<AtModel>> m_partsModel = new List<List<AtModel>>();
    /// <summary>
    /// Null until init_avatar_interface creates it for the actor's folder. The same object is then
    /// the Tag of the save slot value.
    /// </summary>
    private SaveData m_saveData;
    public SaveData SaveData { get { return m_saveData; } }

    /// <summary>
    /// Root of the inspector tree, named AvatarSystem. It is null until init_avatar_interface runs;
    /// load returns early and reset_bone_len_win does nothing while it is null.
    /// </summary>
    private Window m_avatarWin;
    /// <summary>
    /// Holds one slider per EEyeTrn slot. load and load_fast pass this window as the sender when
    /// they rerun modify_param_eye.
    /// </summary>
    private Window m_eyeTransformWin;

    /// <summary>
    /// Kept so that load can rerun modify_char_tex with this value after a preset has changed the
    /// texture name.
    /// </summary>
    private Value m_charTexValue;

    public AvatarControl( Actor actor, ContentManager content )
    {
      m_actor = actor;
      m_content = content;

      // One list per PARTS_KIND slot, indexed by (int)kind; the enum values shown here must stay
      // below 16 or indexing throws.
      for ( int i = 0; i < 16; i++ )
      {
        m_partsModel.Add( new List<AtModel>() );
      }
    }

    #region パーツデータ初期化
    /// <summary>
    /// Loads every model file for one part kind synchronously and appends it to that kind's list.
    /// No window is built here; the model windows come later from create_interface.
    /// </summary>
    private void init_model_load( PARTS_KIND kind, Window winModel )
    {
      string strPartsKind = kind.ToString();

      // ファイル一覧
      var loader = LaGraphic.ContentManager as ArcContentLoader;
      // Every file under the actor's folder for this part kind becomes one attach model; an empty
      // folder leaves the kind's list empty and its inspector window without model entries.
      var fileList = loader.FindFiles( m_actor.FolderName + "/" + strPartsKind );

      // アタッチモデルを読み込み
      foreach ( string fileName in fileList )
      {
        // Model names take the form kind/file without extension. For example, a file o_eye_r in
        // the eye folder becomes eye/o_eye_r, the name modify_param_eye looks up.
        string name = strPartsKind + "/" + Path.GetFileNameWithoutExtension( fileName );
        var atModel = m_actor.AttachContext.add_model( m_content, m_actor.Skeleton, name, "PROTO" );
        m_partsModel[(int)kind].Add( atModel );
      }
    }

    /// <summary>
    /// Uses the same listing and naming as init_model_load. init_avatar_interface uses it for every
    /// kind except eye.
    /// </summary>
    private void init_model_load_async( PARTS_KIND kind, Window winModel )
    {
      string strPartsKind = kind.ToString();

      // ファイル一覧
      var loader = LaGraphic.ContentManager as ArcContentLoader;
      var fileList = loader.FindFiles( m_actor.FolderName + "/" + strPartsKind );

      // アタッチモデルを読み込み
      foreach ( string fileName in fileList )
      {
        string name = strPartsKind + "/" + Path.GetFileNameWithoutExtension( fileName );
        // Same as init_model_load but through add_model_async, so the returned model may still be
        // loading when it is stored in the list.
        var atModel = m_actor.AttachContext.add_model_async( m_content, m_actor.Skeleton, name, "PROTO" );
        m_partsModel[(int)kind].Add( atModel );
      }
    }

    /// <summary>
    /// Builds one model inspector per loaded attach model under the matching part window; it
    /// assumes init_avatar_interface already ran, since m_avatarWin and the part windows are
    /// created there.
    /// </summary>
    public void create_interface()
    {
      // Each part window is looked up by name, so these strings must match the names given to
      // add_window in init_avatar_interface.
      create_interface_proc( m_partsModel[(int)PARTS_KIND.body], m_avatarWin.find_window( "Body" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.eye], m_avatarWin.find_window( "Eye" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.face], m_avatarWin.find_window( "Face" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.hair], m_avatarWin.find_window( "Hair" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.hand], m_avatarWin.find_window( "Hand" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.hat], m_avatarWin.find_window( "Hat" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.matsuge], m_avatarWin.find_window( "Matsuge" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.mayu], m_avatarWin.find_window( "Mayu" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.megane], m_avatarWin.find_window( "Megane" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.mouth], m_avatarWin.find_window( "Mouth" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.pants], m_avatarWin.find_window( "Pants" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.shirt], m_avatarWin.find_window( "Shirt" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.shoes], m_avatarWin.find_window( "Shoes" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.socks], m_avatarWin.find_window( "Socks" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.hoho], m_avatarWin.find_window( "Hoho" ) );
      create_interface_proc( m_partsModel[(int)PARTS_KIND.model], m_avatarWin.find_window( "Model" ) );
    }

    /// <summary>
    /// Builds windows for original models, with duplicate set to false, so each gets Attach,
    /// ApplyAttach and Duplicate controls. An empty list adds nothing under parentWin.
    /// </summary>
    public void create_interface_proc( List<AtModel> listModels, Window parentWin )
    {
      // インターフェイスを初期化
      foreach ( var atModel in listModels )
      {
        init_model_color_window( atModel, parentWin, false );
      }
    }

    // 骨の長さウインドウ初期化
    public void reset_bone_len_win()
    {
      // Returns quietly at each missing link: no root, no Body window, no boneLen window, or a
      // skeleton that is not an LaSkeleton. This makes it harmless to call before the tree exists.
      if ( m_avatarWin != null )
      {
        var winBody = m_avatarWin.find_window( "Body" );
        if ( winBody == null ) return;
        var winBoneLen = winBody.find_window( "boneLen" );
        if ( winBoneLen == null ) return;
        var skelLa = m_actor.Skeleton as LaSkeleton;
        if ( skelLa == null ) return;

        // Each slider takes the matching BoneLen entry and a range. For example, KosiLen_X uses
        // entry 0 from 0 to 3, while the Ofs entries run from -2 to 2 because they are offsets
        // that may go negative.
        var boneLen = skelLa.BoneLen;
        // Clearing first keeps repeated calls from stacking duplicate sliders.
        winBoneLen.remove_all_value();
        winBoneLen.add_value( "KosiLen_X", boneLen[0], 0, 3 );
        winBoneLen.add_value( "MuneLen_X", boneLen[1], 0, 5 );
        winBoneLen.add_value( "KubiDLen_X", boneLen[2], 0, 2 );
        winBoneLen.add_value( "KaoLen_X", boneLen[3], 0, 3 );
        winBoneLen.add_value( "ChnSakoLen_X", boneLen[4], 0, 2 );
        winBoneLen.add_value( "OfsSakoLen_X", boneLen[5], -2, 2 );
        winBoneLen.add_value( "OfsSakoLen_Y", boneLen[6], -2, 2 );
        winBoneLen.add_value( "OfsSakoLen_Z", boneLen[7], -2, 2 );
        winBoneLen.add_value( "ChnKataLen_X", boneLen[8], 0, 3 );
        winBoneLen.add_value( "ChnKataLen_Y", boneLen[9], 0, 3 );
        // Indexes 11 and 18 to 20 get no slider, so those bone lengths are only changed by code,
        // not from this window.
        winBoneLen.add_value( "ChnTeLen_X", boneLen[10], 0, 2 );
        winBoneLen.add_value( "ChnMataLen_X", boneLen[12], 0, 1 );
        winBoneLen.add_value( "OfsMataLen_X", boneLen[13], -2, 2 );
        winBoneLen.add_value( "OfsMataLen_Y", boneLen[14], -2, 2 );
        winBoneLen.add_value( "OfsMataLen_Z", boneLen[15], -2, 2 );
        winBoneLen.add_value( "ChnMomoLen_X", boneLen[16], 0, 5 );
        winBoneLen.add_value( "ChnMomoLen_Y", boneLen[17], 0, 5 );
        winBoneLen.add_value( "ChnKakaLen_X", boneLen[21], 0, 2 );
        winBoneLen.add_value( "ChnTumaLen_X", boneLen[22], 0, 2 );
        winBoneLen.add_value( "OfsDHatA_X", boneLen[23], -10, 10 );
      }
    }
    #endregion

    #region ウインドウ初期化
    /// <summary>
    /// Builds the whole avatar inspector tree, then starts model loading; the part windows must
    /// exist before the loads because create_interface later looks them up by name.
    /// </summary>
    public void init_avatar_interface( ContentManager content )
    {
      // Either cast may yield null; each block below that needs one checks it, so a skeleton of
      // another type still gets a window tree, just with fewer controls.
      var skelAva = m_actor.Skeleton as SkeletonAvatar;
      var skelLa = m_actor.Skeleton as LaSkeleton;

      // アバターツール
      {
        // The root is added under the actor's own window, and everything below hangs from it. The
        // order of the add calls in this method fixes the child positions that
        // load_from_mergemodel_node matches by.
        m_avatarWin = m_actor.ActorWindow.add_window("AvatarSystem");
        m_avatarWin.Head.DisplayName = "アバターシステム";
        ( m_avatarWin.add_button( "SetDefault" ) ).EventModifyParam += push_button_set_default;
        ( m_avatarWin.add_button( "ApplyDefaultBone" ) ).EventModifyParam += push_button_apply_default_bone;
        // These same three context fields are passed to each new MergeModel that load creates.
        m_avatarWin.add_vector3( "CharAmbience", m_actor.AttachContext.m_CharAmbience, new Vector3( 0 ), new Vector3( 2 ) );
        m_avatarWin.add_value( "Alpha", m_actor.AttachContext.m_alpha, 0, 1 );
        m_avatarWin.add_value( "ShadowFactor", m_actor.AttachContext.m_ShadowFactor, 0, 2 );
        m_avatarWin.add_value( "ShellActive", m_actor.m_shellActive );
        // A change to SingleTexture or IsStaticObject goes through recreate_merge_mesh, so either
        // one rebuilds the whole merged mesh.
        var valSignleTex = m_avatarWin.add_value( "SingleTexture", m_actor.AttachContext.SingleTexture );
        valSignleTex.EventModifyParam += recreate_merge_mesh;
        // The texture value starts from the current CharTex name. A changed name is resolved
        // through TextureList by modify_char_tex.
        m_charTexValue = m_avatarWin.add_texture( "CharTexture", m_actor.AttachContext.CharTex.Name, false );
        m_charTexValue.EventModifyParam += modify_char_tex;
        var valIsStaticObject = m_avatarWin.add_value("IsStaticObject", m_actor.AttachContext.m_isStaticObject);
        valIsStaticObject.EventModifyParam += recreate_merge_mesh;
        // The slider's upper limit is the last valid cube-texture index, e.g. 4 entries give a
        // range of 0 to 3.
        var valEnvTex = m_avatarWin.add_value("EnvTex", m_actor.AttachContext.m_envTexIndex, 0, TextureList.TexCubeList.Count-1);
        valEnvTex.EventModifyParam += modify_env_tex;
        // Called once by hand so EnvTex matches the stored index before any user edit.
        modify_env_tex( null, EventArgs.Empty );
      }

      // 顔ツール
      var faceWin = m_avatarWin.add_window("Face");
      faceWin.Head.DisplayName = "顔";
      if ( skelAva != null )
      {
        // The face size slider runs from 0.5 to 2 and only exists for a SkeletonAvatar.
        faceWin.add_value("SkJKaoDScaling", skelAva.SkJKaoScaleObj, 0.5f, 2 ).DisplayName = "顔サイズ";
      }      

      // 胴体ツール
      var bodyWin = m_avatarWin.add_window("Body");
      bodyWin.Head.DisplayName = "体";
      if ( skelLa != null ) bodyWin.add_value( "CharScaling", skelLa.SkelAllScaleObj, 0, 2 ).DisplayName = "体スケール";
      // reset_bone_len_win fills boneLen with sliders. Edits to them raise modify_param_bone_len
      // on this window.
      var boneLenWin = bodyWin.add_window("boneLen");
      boneLenWin.Head.DisplayName = "骨の長さ";
      boneLenWin.EventModifyParam += modify_param_bone_len;
      // Runs after boneLenWin is added, since reset_bone_len_win finds it through the Body window
      // by name.
      reset_bone_len_win();

      // The LaSkeleton angle slider runs from 0 to 180. The SkeletonAvatar params added below run
      // from -1 to 1, and their scale vectors from -5 to 5.
      var nobiMagari = bodyWin.add_window("NobiMagari");
      nobiMagari.Head.DisplayName = "伸び曲がり";
      if ( skelLa != null ) nobiMagari.add_value( "RatioMagarikiri", skelLa.m_ratioMagarikiri, 0, 180 ).DisplayName = "曲がり開始角度";
      // TawasiData is added under Body after boneLen and NobiMagari, which fixes its position
      // among Body's children.
      create_win_tawasi_modify( bodyWin );
      if ( skelAva != null )
      {
        nobiMagari.add_value( "UdeNobikiri", skelAva.m_udeNobikiriParam, -1, 1 ).DisplayName = "腕伸びきり";
        nobiMagari.add_value( "JowanMagari", skelAva.m_jowanMagariParam, -1, 1 ).DisplayName = "上腕曲がり";
        nobiMagari.add_vector3( "JowanMagariScale", skelAva.m_jowanMagariScale, new Vector3( -5 ), new Vector3( 5 ) ).DisplayName = "上腕曲がりスケール";
        nobiMagari.add_value( "ZenwanMagari", skelAva.m_zenwanMagariParam, -1, 1 ).DisplayName = "前腕曲がり";
        nobiMagari.add_vector3( "ZenwanMagariScale", skelAva.m_zenwanMagariScale, new Vector3( -5 ), new Vector3( 5 ) ).DisplayName = "前腕曲がりスケール";
        nobiMagari.add_value( "UdeNobikiriV", skelAva.m_udeNobikiriVParam, -1, 1 ).DisplayName = "腕伸びきりＶ";
        nobiMagari.add_value( "UdeMagariV", skelAva.m_udeMagariVParam, -1, 1 ).DisplayName = "腕曲がりＶ";
        nobiMagari.add_vector3( "UdeMagariVScale", skelAva.m_udeMagariVScale, new Vector3( -5 ), new Vector3( 5 ) ).DisplayName = "腕曲がりＶスケール";

        nobiMagari.add_value( "HizaNobikiri", skelAva.m_hizaNobikiriParam, -1, 1 ).DisplayName = "膝伸びきり";
        nobiMagari.add_value( "MomoMagari", skelAva.m_momoMagariParam, -1, 1 ).DisplayName = "腿曲がり";
        nobiMagari.add_vector3( "MomoMagariScale", skelAva.m_momoMagariScale, new Vector3( -5 ), new Vector3( 5 ) ).DisplayName = "腿曲がりスケール";
        nobiMagari.add_value( "HizaMagari", skelAva.m_hizaMagariParam, -1, 1 ).DisplayName = "膝曲がり";
        nobiMagari.add_vector3( "HizaMagariScale", skelAva.m_hizaMagariScale, new Vector3( -5 ), new Vector3( 5 ) ).DisplayName = "膝曲がりスケール";
        nobiMagari.add_value( "HizaNobikiriV", skelAva.m_hizaNobikiriVParam, -1, 1 ).DisplayName = "膝伸びきりＶ";
        nobiMagari.add_value( "HizaMagariV", skelAva.m_hizaMagariVParam, -1, 1 ).DisplayName = "膝曲がりＶ";
        nobiMagari.add_vector3( "HizaMagariVScale", skelAva.m_hizaMagariVScale, new Vector3( -5 ), new Vector3( 5 ) ).DisplayName = "膝曲がりＶスケール";
      }

      // 目ツール
      var eyeWin = m_avatarWin.add_window("Eye");
      eyeWin.Head.DisplayName = "目";
      if ( skelAva != null )
      {
        eyeWin.add_value( "EyeScale", skelAva.m_eyeParam.m_eyeScale, -10, 10 ).DisplayName = "眼球大きさオフセット";
        eyeWin.add_vector3( "EyePos", skelAva.m_eyeParam.m_eyePos, new Vector3( -1 ), new Vector3( 1 ) ).DisplayName = "眼球位置オフセット";
      }

      // EyeTransform is created even for a skeleton that is not a SkeletonAvatar. In that case it
      // stays empty and modify_param_eye does nothing.
      m_eyeTransformWin = eyeWin.add_window( "EyeTransform" );
      m_eyeTransformWin.EventModifyParam += modify_param_eye;

      if ( skelAva != null )
      {
        // The display names line up with EEyeTrn by position; adding or reordering an enum entry
        // needs the same change here or labels shift or the index runs past the array.
        string[] aStrEyeTrans = {
          "離れ具合", "目の大きさ", "たれ目つり目",
          "上下位置", "横幅", "縦幅",
          "右目左右向き", "右目上下向き",
          "左目左右向き", "左目上下向き", "（無効）",
          "瞳孔大きさ１", "瞳孔大きさ２",
          "瞳孔横幅", "瞳孔前後", "瞳孔横幅",
          "リフレクション", "スペキュラ", "開き具合",
          "眼球大きさ",
          "眼球位置Ｘ","眼球位置Ｙ","眼球位置Ｚ",
          "瞼センターＸ", "瞼センターＹ", "瞼センターＺ",
        };

        // Each slider is named EyeTrans plus its index, for example EyeTrans3, and named preset
        // loads match values by that name.
        var eyeTrn = skelAva.EyeTrn;
        // Ranges depend on the slot: Reflection, Specular and OpenEye are 0 to 1, entries up to
        // PupilH are -6 to 6, EyeSize is -10 to 10, and everything else is -3 to 3.
        for ( int i = 0; i < (int)EEyeTrn.Max; i++ )
        {
          // This test must come before the PupilH comparison so these three keep the 0 to 1 range
          // wherever they sit in the enum.
          if ( i == (int)EEyeTrn.Reflection || i == (int)EEyeTrn.Specular || i == (int)EEyeTrn.OpenEye )
          {
            m_eyeTransformWin.add_value( "EyeTrans" + i, eyeTrn[i], 0, 1 ).DisplayName = aStrEyeTrans[i];
          }
          else if ( i <= (int)EEyeTrn.PupilH )
          {
            m_eyeTransformWin.add_value( "EyeTrans" + i, eyeTrn[i], -6, 6 ).DisplayName = aStrEyeTrans[i];
          }
          else if ( i == (int)EEyeTrn.EyeSize )
          {
            m_eyeTransformWin.add_value( "EyeTrans" + i, eyeTrn[i], -10, 10 ).DisplayName = aStrEyeTrans[i];
          }
          else
          {
            m_eyeTransformWin.add_value( "EyeTrans" + i, eyeTrn[i], -3, 3 ).DisplayName = aStrEyeTrans[i];
          }
        }
      }

      // メガネツール
      var meganeWin = m_avatarWin.add_window("Megane");
      meganeWin.Head.DisplayName = "メガネ";

      // 手ツール
      var handWin = m_avatarWin.add_window("Hand");
      handWin.Head.DisplayName = "手";

      // The hand size slider runs from 0.5 to 2 and only exists for a SkeletonAvatar.
      if ( skelAva != null ) handWin.add_value( "JTeScaling", skelAva.JTeScaleObj, 0.5f, 2 ).DisplayName = "手のサイズ";
      // 下着ツール
      var pantsWin = m_avatarWin.add_window("Pants");
      pantsWin.Head.DisplayName = "下着";

      // 上着ツール
      var shirtWin = m_avatarWin.add_window("Shirt");
      shirtWin.Head.DisplayName = "上着";

      // 靴ツール
      var shoesWin = m_avatarWin.add_window("Shoes");
      shoesWin.Head.DisplayName = "靴";

      // 口ツール
      var mouthWin = m_avatarWin.add_window("Mouth");
      mouthWin.Head.DisplayName = "口";

      // Hohoツール
      var hohoWin = m_avatarWin.add_window("Hoho");
      hohoWin.Head.DisplayName = "ほほ";

      // 眉毛ツール
      var mayuWin = m_avatarWin.add_window("Mayu");
      mayuWin.Head.DisplayName = "眉";

      // まつげツール
      var matsugeWin = m_avatarWin.add_window("Matsuge");
      matsugeWin.Head.DisplayName = "まつげ";

      // 髪ツール
      var hairWin = m_avatarWin.add_window("Hair");
      hairWin.Head.DisplayName = "髪";

      // 帽子ツール
      var hatWin = m_avatarWin.add_window("Hat");
      hatWin.Head.DisplayName = "帽子";

      // 靴下ツール
      var socksWin = m_avatarWin.add_window("Socks");
      socksWin.Head.DisplayName = "靴下";

      // 汎用モデルツール
      var modelWin = m_avatarWin.add_window("Model");
      modelWin.Head.DisplayName = "モデル";

      // セーブデータウィンドウ
      var saveDataWin = m_avatarWin.add_window("SaveData");
      saveDataWin.Head.DisplayName = "セーブデータ";

      // The save slot value is created for the actor folder. Its Tag and handler are set right
      // after, so push_save_avater_data always finds a SaveData on it.
      var valSavedate = saveDataWin.add_savedate("Savedata", m_actor.FolderName );
      // The SaveData object is shared with the save slot value through Tag, and
      // push_save_avater_data reads it back from there.
      m_saveData = new SaveData( m_actor.FolderName, m_content, m_actor.CharData );
      valSavedate.Tag = m_saveData;
      valSavedate.EventModifyParam += push_save_avater_data;

      // モデルロード
      init_model_load_async( PARTS_KIND.body, bodyWin );
      // Eyes are the one kind loaded synchronously, so modify_param_eye can find and edit the eye
      // models right after this call.
      init_model_load( PARTS_KIND.eye, eyeWin );
      init_model_load_async( PARTS_KIND.face, faceWin );
      init_model_load_async( PARTS_KIND.hair, hairWin );
      init_model_load_async( PARTS_KIND.hand, handWin );
      init_model_load_async( PARTS_KIND.hat, hatWin );
      init_model_load_async( PARTS_KIND.matsuge, matsugeWin );
      init_model_load_async( PARTS_KIND.mayu, mayuWin );
      init_model_load_async( PARTS_KIND.megane, meganeWin );
      init_model_load_async( PARTS_KIND.mouth, mouthWin );
      init_model_load_async( PARTS_KIND.pants, pantsWin );
      init_model_load_async( PARTS_KIND.shirt, shirtWin );
      init_model_load_async( PARTS_KIND.shoes, shoesWin );
      init_model_load_async( PARTS_KIND.socks, socksWin );
      init_model_load_async( PARTS_KIND.hoho, hohoWin );
      init_model_load_async( PARTS_KIND.model, modelWin );
    }

    /// <summary>
    /// Window event shared by the bone transform windows; only windows whose Tag is a
    /// LaTransformObj recompute their matrix.
    /// </summary>
    public void modify_param_skel_transform( object o, EventArgs e )
    {
      // Tawasi bone windows set Tag to the skeleton offset's Transform. A window whose Tag is
      // anything else falls through without a recompute.
      var win = o as Window;
      var transform = win.Tag as LaTransformObj;
      if ( transform != null )
      {
        transform.calc_matrix();
      }
    }

    public void create_win_tawasi_modify( Window bodyWin )
    {
      var tawasiWin = bodyWin.add_window( "TawasiData" );
      tawasiWin.Head.DisplayName = "タワシ操作";
      // One window per skeleton node so Select works for every bone, but the scale, rotation and
      // position editors are only added for nodes that carry a skeleton offset.
      foreach ( var snode in m_actor.Skeleton.Nodes )
      {
        var winBone = tawasiWin.add_window( snode.Name );
        ( winBone.add_button( "Select" ) ).EventModifyParam += push_button_select_tawasi;
        var skelOff = snode.isSkeletonOffset();
        if ( skelOff != null )
        {
          // This Tag is how modify_param_skel_transform finds the transform to recompute. The
          // sliders allow scale from 0 to 2, rotation from -180 to 180 and translation from -2 to
          // 2.
          winBone.Tag = skelOff.Transform;
          winBone.add_vector3( "Scaling", skelOff.Transform.m_scl, new Vector3( 0 ), new Vector3( 2 ) );
          winBone.add_vector3( "Rotation", skelOff.Transform.m_rot, new Vector3( -180 ), new Vector3( 180 ) );
          winBone.add_vector3( "Translation", skelOff.Transform.m_pos, new Vector3( -2 ), new Vector3( 2 ) );
          winBone.EventModifyParam += modify_param_skel_transform;
          // The same handler on load timing makes a loaded preset recompute the bone matrix just
          // as a manual edit would.
          winBone.EventLoadTiming += modify_param_skel_transform;
        }
      }
    }

    public void push_button_select_tawasi( object o, EventArgs e )
    {
      var val = o as Value;
      var win = val.Parent;
      // The button's parent window is named after the bone, so the name is the lookup key.
      var snode = m_actor.Skeleton.find_node( win.Name );
      if ( snode != null )
      {
        // If no node carries the window's name, the selection is left as it was.
        m_actor.AttachContext.SelectNode = snode;
      }
    }

    public void invisible( PARTS_KIND kind )
    {
      // Only the Visibility flag of each model of the kind is cleared; no merge_mesh runs here.
      foreach ( var atModel in m_partsModel[(int)kind] )
      {
        atModel.Visibility = false;
      }
    }

    /// <summary>
    /// Hides the character before loading the default preset with full mesh rebuild.
    /// </summary>
    public void push_button_set_default_dark( object o, EventArgs e )
    {
      // load with paramOnly false takes the full rebuild path. On the first load of default it
      // also stores a MergeModel under the name default.
      m_actor.AttachContext.visibility = false;
      load( "default", false );
    }

    public void push_button_set_default( object o, EventArgs e )
    {
      // Runs the same reset as set_default, reached from the SetDefault button on the root window.
      set_default();
    }

    public void push_button_apply_default_bone( object o, EventArgs e )
    {
      // Only an LaSkeleton has default bone info to apply; any other skeleton type is ignored.
      var skelLa = m_actor.Skeleton as LaSkeleton;
      if ( skelLa != null )
      {
        skelLa.apply_default_bone_info();
      }
    }
    #endregion

    #region プロセスイベント
    /// <summary>
    /// Recomputes the eye setup and pushes the eye transform values into both eye models' shape
    /// weights and materials.
    /// </summary>
    public void modify_param_eye( object o, EventArgs e )
    {
      // The sender and args are never read, which lets load and load_fast call this directly after
      // a preset.
      var skelAva = m_actor.Skeleton as SkeletonAvatar;
      if ( skelAva != null )
      {
        // 目の設定を再計算
        var buff = skelAva.EyeTrn;
        // modify_eye_param runs first, then the buffer read below is copied into the models.
        m_actor.modify_eye_param();

        // 黒目と白目を探す
        var atR = m_actor.AttachContext.find_model("eye/o_eye_r");
        var atL = m_actor.AttachContext.find_model("eye/o_eye_l");

        // Both eye models are found by fixed names built as in init_model_load. If one is missing,
        // only that side is skipped.
        if ( atR != null )
        {
          // Shape weights 1 to 5 are written, so an eye model with fewer than six weights only
          // gets its material updated.
          if ( atR.ShapeWeight.m_weight.Count > 5 )
          {
            // Weight slot 0 is left alone. Slots 1 to 5 take TateHaba, YokoHaba, PupilW, PupilZ
            // and PupilH in that order, and deform_shape_weight then applies them to the mesh.
            atR.ShapeWeight.m_weight[1].Value = buff[(int)EEyeTrn.TateHaba].Value;
            atR.ShapeWeight.m_weight[2].Value = buff[(int)EEyeTrn.YokoHaba].Value;
            atR.ShapeWeight.m_weight[3].Value = buff[(int)EEyeTrn.PupilW].Value;
            atR.ShapeWeight.m_weight[4].Value = buff[(int)EEyeTrn.PupilZ].Value;
            atR.ShapeWeight.m_weight[5].Value = buff[(int)EEyeTrn.PupilH].Value;
            atR.deform_shape_weight();
          }

          int count = 0;
          // Materials is indexed in mesh order, so it is expected to hold at least one entry per
          // mesh.
          foreach ( var mesh in atR.Model.Meshes )
          {
            // Specular is written as a grey, with all three channels equal; for example 0.4 gives
            // (0.4, 0.4, 0.4). Reflection is copied to every material alongside it.
            float spec = buff[(int)EEyeTrn.Specular].Value;
            atR.Materials[count].m_specular.X = spec;
            atR.Materials[count].m_specular.Y = spec;
            atR.Materials[count].m_specular.Z = spec;
            atR.Materials[count].m_reflection.Value = buff[(int)EEyeTrn.Reflection].Value;
            count++;
          }
        }

        if ( atL != null )
        {
          // The left eye gets exactly the same shape weights and material values as the right.
          if ( atL.ShapeWeight.m_weight.Count > 5 )
          {
            atL.ShapeWeight.m_weight[1].Value = buff[(int)EEyeTrn.TateHaba].Value;
            atL.ShapeWeight.m_weight[2].Value = buff[(int)EEyeTrn.YokoHaba].Value;
            atL.ShapeWeight.m_weight[3].Value = buff[(int)EEyeTrn.PupilW].Value;
            atL.ShapeWeight.m_weight[4].Value = buff[(int)EEyeTrn.PupilZ].Value;
            atL.ShapeWeight.m_weight[5].Value = buff[(int)EEyeTrn.PupilH].Value;
            atL.deform_shape_weight();
          }

          int count = 0;
          foreach ( var mesh in atL.Model.Meshes )
          {
            float spec = buff[(int)EEyeTrn.Specular].Value;
            atL.Materials[count].m_specular.X = spec;
            atL.Materials[count].m_specular.Y = spec;
            atL.Materials[count].m_specular.Z = spec;
            atL.Materials[count].m_reflection.Value = buff[(int)EEyeTrn.Reflection].Value;
            count++;
          }
        }

        // OpenEye sets the blink limit, so the 0 to 1 slider range applies to it as well.
        m_actor.Gimmick.MepachiMax = buff[(int)EEyeTrn.OpenEye].Value;
      }
    }

    public void modify_env_tex( object o, EventArgs e )
    {
      // A saved index can point past the current cube list; it falls back to 0 rather than
      // throwing.
      if ( m_actor.AttachContext.m_envTexIndex.Value >= TextureList.TexCubeList.Count )
      {
        m_actor.AttachContext.m_envTexIndex.Value = 0;
      }
      m_actor.AttachContext.EnvTex = TextureList.TexCubeList[ m_actor.AttachContext.m_envTexIndex.Value ];
    }

    /// <summary>
    /// The transform window sits directly under the model window, so the parent's name is the model
    /// name.
    /// </summary>
    public void modify_param_transform( object o, EventArgs e )
    {
      var win = o as Window;
      // m_matLocal takes the matrix that calc_matrix returns, so scale, rotation and translation
      // edits reach the model's local placement.
      var atModel = m_actor.AttachContext.find_model( win.Parent.Name );
      if ( atModel != null )
      {
        atModel.m_matLocal = atModel.m_transformObj.calc_matrix();
      }
    }

    /// <summary>
    /// Recursively strips duplicated models, transform operators and PuruPuru nodes from a window
    /// tree. It returns true only when the passed window itself was removed, so the caller can step
    /// its index back.
    /// </summary>
    public bool remove_duplicate_and_op( Window win )
    {
      bool removed = false;

      if ( win.Name == "Duplicate" )
      {
        // Each pass removes the first child, so the loop ends once the models are gone and their
        // windows are detached.
        while ( win.Children.Count > 0 )
        {
          // remove_model receives each duplicate window's name, which push_button_duplicate set to
          // the duplicated model's name.
          m_actor.AttachContext.remove_model( win.Children[ 0 ].Name, m_actor.Skeleton );
          win.node -= win.Children[ 0 ];
        }
        // The Duplicate group is detached from its model window. The child loop below then finds
        // it empty.
        win.Parent.node -= win;
        removed = true;
      }
      else if ( win.Name == "Operator" )
      {
        // The Operator window itself stays in place; only its children are detached.
        while ( win.Children.Count > 0 )
        {
          win.node -= win.Children[ 0 ];
        }

        // Operator sits under Transform, which sits under the model window whose Tag is the
        // AtModel.
        var atModel = win.Parent.Parent.Tag as AtModel;
        atModel.m_transformObj.clear_operator();
        atModel.IsNullAt = false;
      }
      else if ( win.Name == "PuruPuru" )
      {
        // A PuruPuru window sits under a cluster window whose Tag is the ShellCluster. m_puru is
        // cleared before the window is detached.
        var winCluster = win.Parent;
        var cluster = winCluster.Tag as ShellCluster;
        cluster.m_puru = null;
        winCluster.node -= win;
        // PuruPuru returns at once without scanning its children, because the window is already
        // detached.
        return true;
      }

      // Decrementing i after a removal keeps the next sibling, which just moved into this index,
      // from being skipped.
      for ( int i = 0; i < win.Children.Count; i++ )
      {
        if ( remove_duplicate_and_op( win.Children[ i ] ) )
        {
          i--;
        }
      }

      return removed;
    }

    /// <summary>
    /// Resets context, eye parameters and bone offsets, then removes user-added duplicates and
    /// operators from the window tree.
    /// </summary>
    public void set_default()
    {
      // The context is reset first. Then, for a SkeletonAvatar, the eye buffer is reset and pushed
      // through modify_eye_param before the bone offsets go back to identity.
      m_actor.AttachContext.set_default();

      // アバター情報の修正
      var skelAva = m_actor.Skeleton as SkeletonAvatar;
      if ( skelAva != null )
      {
        // 目のパラメータをデフォルトに
        skelAva.reset_eye_param();
        m_actor.modify_eye_param();

        // 骨オフセットをデフォルトに
        foreach ( var node in skelAva.Nodes )
        {
          var skelOff = node as SkeletonOffset;
          if ( skelOff != null )
          {
            // set_identity on each SkeletonOffset transform undoes Tawasi edits. Other node types
            // are left as they are.
            skelOff.Transform.set_identity();
          }
        }
      }

      // 複製とオペレーターを抹消
      remove_duplicate_and_op( m_avatarWin );
    }

    // LaSysで用意したテクスチャ使用
    public void modify_char_tex( object o, EventArgs e )
    {
      // load calls this with m_charTexValue and null args, so the texture name from a preset is
      // resolved again.
      var val = o as Value;
      if ( val != null )
      {
        string charTexName = (string)val.m_value;
        m_actor.AttachContext.CharTex = (Texture2D)TextureList.get( charTexName );
      }
    }

    public void recreate_merge_mesh( object o, EventArgs e )
    {
      // Shared handler for controls whose change needs the merged mesh rebuilt from scratch.
      m_actor.AttachContext.merge_mesh( m_actor.Skeleton );
    }

    public void push_button_attach( object o, EventArgs e )
    {
      var val = o as Value;
      // The button's parent window is the model window, which is named after the model.
      var win = val.Parent;
      var atModel = m_actor.AttachContext.find_model( win.Name );

      // ベースシェルを取得
      var baseShells = new List<LaShell>();
      // Only shells without ConnectShell count as base shells for attaching.
      foreach ( var shell in m_actor.AttachContext.Shells )
      {
        if ( shell.ConnectShell == null )
        {
          baseShells.Add( shell );
        }
      }

      var atModelList = new List<AtModel>();
      atModelList.Add( atModel );

      // apply_attach takes both lists by ref, holding the one model and every base shell. The
      // merged mesh is rebuilt afterwards.
      m_actor.AttachContext.apply_attach( ref atModelList, ref baseShells );

      m_actor.AttachContext.merge_mesh( m_actor.Skeleton );
    }

    // 単体モデルの複製
    public void push_button_duplicate( object o, EventArgs e )
    {
      var val = (Value)o;
      if ( val != null )
      {
        // win is the model window that holds the Duplicate button. Copies go under its Duplicate
        // child, which is created on first use.
        var win = val.Parent;
        var duplicateWin = win.find_window( "Duplicate" );
        if ( duplicateWin == null )
        {
          duplicateWin = win.add_window( "Duplicate" );
        }

        string baseName = win.Name;
        // A fresh model is loaded from the base asset and then renamed; the lowest unused suffix
        // is picked, e.g. "hairA1" if "hairA1" is free, else "hairA2".
        var atModel = m_actor.AttachContext.add_model( m_content, m_actor.Skeleton, baseName );

        // 重複しない名前を探す
        int dupNum = 1;
        while ( m_actor.AttachContext.find_model( baseName + dupNum ) != null )
        {
          dupNum++;
        }

        atModel.Name = baseName + dupNum;
        // The copy takes the current materials of the original, not the asset defaults.
        atModel.copy_material( m_actor.AttachContext.find_model( baseName ) );
        // Passing duplicate as true gives the copy a Remove button instead of Attach and
        // Duplicate.
        init_model_color_window( atModel.Name, duplicateWin, true );
        m_actor.AttachContext.merge_mesh( m_actor.Skeleton );
      }
    }

    // 単体モデルの消去
    public void push_button_remove( object o, EventArgs e )
    {
      // push_button_remove is only registered on duplicate model windows. Those windows sit in a
      // Duplicate group, so the grandparent here is that group.
      var val = o as Value;
      var win = val.Parent;
      var winDupRoot = win.Parent;
      m_actor.AttachContext.remove_model( win.Name, m_actor.Skeleton );
      winDupRoot.node -= win;
      // An empty Duplicate group is removed as well, so no bare header stays behind.
      if ( winDupRoot.Children.Count == 0 )
      {
        winDupRoot.Parent.node -= winDupRoot;
      }
      m_actor.AttachContext.merge_mesh( m_actor.Skeleton );
    }

    public void push_button_select( object o, EventArgs e )
    {
      var val = o as Value;
      var win = val.Parent;
      // Selects the model named after the button's parent window.
      m_actor.AttachContext.SelectModel = m_actor.AttachContext.find_model( win.Name );
    }
    /// <summary>
    /// Save slot handler. The slot index comes from m_max. A left press on a filled slot loads it;
    /// on an empty slot it saves, and a right double click marks the slot empty.
    /// </summary>
    public void push_save_avater_data( object o, EventArgs e )
    {
      var val = o as Value;
      if ( val != null )
      {
        var saveData = val.Tag as SaveData;
        int id = (int)val.m_max;
        var saveUnit = saveData.Units[id];

        var mouse = MouseControl.Instance;
        // The file name comes from the slot's unit name under the savedata folder. The .avb
        // written below uses the same Content prefix and extension that load checks for.
        string filePath = m_actor.AttachContext.FolderName + "/savedata/" + saveUnit.Name;


        // 保存されていたらロードする
        if ( saveUnit.Exist )
        {
          if ( mouse.is_press( MouseControl.EButton.Left) )
          {
            // キャラクタを不可視に
            m_actor.AttachContext.visibility = false;

            // デフォルトに戻す
            this.set_default();
            
            // デフォルトファイルを読み込み（骨の長さの初期化）
            load( "default", true );
            
            var mm = (MergeModel)null;
            // The cache is checked before load, because load adds the entry on a first build and
            // the check then would always hit.
            m_actor.AttachContext.StoredMergeModel.TryGetValue( saveUnit.Name, out mm );
            m_actor.AvatarControl.load( saveUnit.Name, false );
            if ( mm == null )
            {
              m_actor.AttachContext.merge_mesh( m_actor.Skeleton );
            }

            // AvatarID records the slot that was last loaded or saved.
            m_actor.AvatarID = id;
          }
        }
        // 無ければ保存する
        else
        {
          if ( mouse.is_press( MouseControl.EButton.Left ) )
          {
            // The first press on an empty slot only turns on the snapshot region; the save itself
            // happens on a later press.
            if ( LaGraphic.SnapShotRenderRegion.Valid )
            {
              // The whole root window tree is written with save_bin, including duplicates and
              // operators.
              m_avatarWin.save_bin( "Content/" + filePath + ".avb" );
              m_actor.AvatarID = id;
            }
            else
            {
              LaGraphic.SnapShotRenderRegion.Valid = true;
            }
          }
        }

        // This check runs on every event, whatever the Exist branch did. Only the slot state and
        // icon change; this code does not remove the .avb file.
        if ( mouse.is_dblclk( MouseControl.EButton.Right ) )
        {
          saveUnit.Exist = false;
          saveUnit.Sprite = new Sprite( "NO_DATA_ICON" );
        }
      }
    }
    public void modify_model_visible_color( object o, EventArgs e )
    {
      var val = o as Value;
      var win = val.Parent;
      var atModel = m_actor.AttachContext.find_model( win.Name );
      if ( atModel != null )
      {
        // LightPink marks a visible model and LightSkyBlue a hidden one.
        // init_visibility_window_color reapplies this after loads.
        if ( atModel.Visibility ) win.Head.Color = Color.LightPink;
        else win.Head.Color = Color.LightSkyBlue;
      }
    }

    public void modify_model_visible( object o, EventArgs e )
    {
      var val = o as Value;
      var win = val.Parent;
      var atModel = m_actor.AttachContext.find_model( win.Name );
      // Also registered on Attach. Any change for a model that is found triggers a full
      // merge_mesh.
      if ( atModel != null )
      {
        m_actor.AttachContext.merge_mesh( m_actor.Skeleton );
      }
    }

    public void modify_connect_vertex( object o, EventArgs e )
    {
      var val = o as Value;
      var win = val.Parent;
      // A ConnectVertex change rebuilds the merged mesh whenever the model is found.
      var atModel = m_actor.AttachContext.find_model( win.Name );
      if ( atModel != null )
      {
        m_actor.AttachContext.merge_mesh( m_actor.Skeleton );
      }
    }


    /// <summary>
    /// Copies texture and bump names from the mesh window into the material and resolves the
    /// textures. Returns true only when a name changed, since only then are UVs changed and a full
    /// merge needed.
    /// </summary>
    public bool modify_texture_info( Window winMesh, MD_MeshExt meshExt, MD_MaterialData material )
    {
      bool isModified = false;

      var valTex = winMesh.find_value( "Texture" );
      var valBump = winMesh.find_value( "BumpTex" );

      // テクスチャ修正
      if ( valTex != null )
      {
        string oldName = material.m_texName;
        material.m_texName = (string)valTex.m_value;
        // getInfo takes the name by ref and can rewrite it, so the comparison below is against the
        // name after lookup.
        var info = InfoTexList.Instance.getInfo( ref material.m_texName );
        // With an info entry, the texture comes from info.Dest instead of the name itself.
        if ( info != null )
        {
          //マテリアル修正
          material.m_tex2D = (Texture2D)TextureList.get( info.Dest );
        }
        else
        {
          material.m_tex2D = (Texture2D)TextureList.get( material.m_texName );
        }

        if ( oldName != material.m_texName )
        {
          // m_modifyUV takes info even when it is null, so switching to a name with no entry sets
          // the UV remap back to null.
          material.m_modifyUV = info;
          isModified = true;
        }
      }

      // バンプマップ修正
      if ( valBump != null )
      {
        string oldName = material.m_texBumpName;
        material.m_texBumpName = (string)valBump.m_value;
        var info = InfoTexList.Instance.getInfo( ref material.m_texBumpName );
        if ( info != null )
        {
          //マテリアル修正
          material.m_texBump = (Texture2D)TextureList.get( info.Dest );
        }
        else
        {
          material.m_texBump = (Texture2D)TextureList.get( material.m_texBumpName );
        }

        if ( oldName != material.m_texBumpName)
        {
          // The bump map follows the same rule as the texture. Its UV remap is kept separately in
          // m_modifyBumpUV.
          material.m_modifyBumpUV = info;
          isModified = true;
        }
      }

      return isModified;
    }

    public void modify_param_object( object o, EventArgs e )
    {
      // Registered on both model windows and mesh windows. Texture info is checked only when o is
      // one of this model's mesh windows.
      var win = (Window)o;

      bool isModifyUV = false;

      if ( win != null )
      {
        // A mesh window's parent is the model window, which is named after the model.
        var winModel = win.Parent;
        var atModel = m_actor.AttachContext.find_model( winModel.Name );
        if ( atModel != null )
        {
          int num = 0;
          foreach ( var mesh in atModel.Model.Meshes )
          {
            // Meshes and Materials share an index, so num picks the material that belongs to the
            // matching mesh.
            var winMesh = winModel.find_window( mesh.Name );
            if ( winMesh == win )
            {
              isModifyUV = modify_texture_info( winMesh, mesh, atModel.Materials[ num ] );
            }
            num++;
          }
        }
      }

      // UV changes need the full merge; other edits only copy materials into the existing merged
      // mesh.
      if ( isModifyUV )
      {
        m_actor.AttachContext.merge_mesh( m_actor.Skeleton );
      }
      else
      {
        m_actor.AttachContext.merge_mesh_material_copy();
      }
    }

    public void modify_shader_id( object o, EventArgs e )
    {
      // A shader change rebuilds the whole merged mesh.
      m_actor.AttachContext.merge_mesh( m_actor.Skeleton );
    }

    // 行列操作inspectorの初期化
    public void init_add_transform( Window parentWin, AtModel atModel )
    {
      // Transform's Tag is the model's LaTransformObj. push_button_remove_this_op reads it two
      // levels up from an op window.
      var winTransform = parentWin.add_window( "Transform" );
      winTransform.Tag = atModel.m_transformObj;
      // Scale runs from 0 to 5, rotation from -180 to 180 degrees and translation from -2 to 2.
      winTransform.add_vector3( "Scaling", atModel.m_transformObj.m_scl, new Vector3( 0 ), new Vector3( 5 ) );
      winTransform.add_vector3( "Rotation", atModel.m_transformObj.m_rot, new Vector3( -180 ), new Vector3( 180 ) );
      winTransform.add_vector3( "Translation", atModel.m_transformObj.m_pos, new Vector3( -2 ), new Vector3( 2 ) );
      winTransform.EventModifyParam += modify_param_transform;

      // Every operator button sits directly in Operator. Its Parent.Parent.Parent is therefore the
      // model window, whose Tag is the AtModel.
      var winOperator = winTransform.add_window( "Operator" );
      var valOpSclX = winOperator.add_button( "SclOpX" );
      // The Tag carries the axis that the handler copies into the new operator. The same pattern
      // repeats for each axis and kind below.
      valOpSclX.Tag = EXYZ.X;
      valOpSclX.EventModifyParam += push_button_operator_scaling;

      var valOpSclY = winOperator.add_button( "SclOpY" );
      valOpSclY.Tag = EXYZ.Y;
      valOpSclY.EventModifyParam += push_button_operator_scaling;

      var valOpSclZ = winOperator.add_button( "SclOpZ" );
      valOpSclZ.Tag = EXYZ.Z;
      valOpSclZ.EventModifyParam += push_button_operator_scaling;

      var valOpRotX = winOperator.add_button( "RotOpX" );
      valOpRotX.Tag = EXYZ.X;
      valOpRotX.EventModifyParam += push_button_operator_rotation;

      var valOpRotY = winOperator.add_button( "RotOpY" );
      valOpRotY.Tag = EXYZ.Y;
      valOpRotY.EventModifyParam += push_button_operator_rotation;

      var valOpRotZ = winOperator.add_button( "RotOpZ" );
      valOpRotZ.Tag = EXYZ.Z;
      valOpRotZ.EventModifyParam += push_button_operator_rotation;

      var valOpPosX = winOperator.add_button( "PosOpX" );
      valOpPosX.Tag = EXYZ.X;
      valOpPosX.EventModifyParam += push_button_operator_position;

      var valOpPosY = winOperator.add_button( "PosOpY" );
      valOpPosY.Tag = EXYZ.Y;
      valOpPosY.EventModifyParam += push_button_operator_position;

      var valOpPosZ = winOperator.add_button( "PosOpZ" );
      valOpPosZ.Tag = EXYZ.Z;
      valOpPosZ.EventModifyParam += push_button_operator_position;

      var valAttachOp = winOperator.add_button( "AttachOp" );
      valAttachOp.EventModifyParam += push_button_attach_op;

      var valDelete = winOperator.add_button( "RemoveOp" );
      valDelete.EventModifyParam += push_button_remove_op;

      var valIdeneity = winOperator.add_button( "SetIdentity" );
      valIdeneity.EventModifyParam += push_button_identity;
    }

    private void push_button_operator_scaling( object sender, EventArgs e )
    {
      var val = sender as Value;
      // The path runs from the button to Operator, then to Transform, then to the model window.
      var winModel = ( val.Parent.Parent.Parent );
      var atModel = winModel.Tag as AtModel;

      // スケーリング操作の追加
      if ( atModel != null )
      {
        // A new scaling operator starts with Min 0 and Max 1 on the tagged axis and is added to
        // the model's transform.
        var op = new LaTransformObj.SingleValueOp();
        op.Axis = (EXYZ)val.Tag;
        op.Min = 0;
        op.Max = 1;
        op.SRT = ETransform.Scale;
        atModel.m_transformObj.@operator += op;

        // 操作インターフェイスを追加
        var winOp = val.Parent.add_window( "SclOp" + op.Axis.ToString() );
        // The op window is named from the prefix and axis, for example SclOpX, which is the name
        // the loaders look for after calling this handler. Its Tag lets the Remove button find the
        // operator.
        winOp.Tag = op;
        var valRemove = winOp.add_button( "Remove" );
        valRemove.EventModifyParam += push_button_remove_this_op;

        // Cycle runs from 0.0001 to 10, and Min and Max from -10 to 10.
        winOp.add_value( "Reverse", op.m_isReverse );
        winOp.add_value( "Hermite", op.m_isHermite );
        winOp.add_value( "Cycle", op.m_cycle, 0.0001f, 10 );
        winOp.add_value( "Min", op.m_min, -10, 10 );
        winOp.add_value( "Max", op.m_max, -10, 10 );
      }
    }

    private void push_button_operator_rotation( object sender, EventArgs e )
    {
      var val = sender as Value;
      var winModel = ( val.Parent.Parent.Parent );
      var atModel = winModel.Tag as AtModel;

      // 回転操作の追加
      if ( atModel != null )
      {
        // Rotation operators default to 0 to 360. They allow a Cycle up to 60 and limits of ±360.
        var op = new LaTransformObj.SingleValueOp();
        op.Axis = (EXYZ)val.Tag;
        op.Min = 0;
        op.Max = 360;
        op.SRT = ETransform.Rotation;
        atModel.m_transformObj.@operator += op;

        // 操作インターフェイスを追加
        var winOp = val.Parent.add_window( "RotOp" + op.Axis.ToString() );
        winOp.Tag = op;
        var valRemove = winOp.add_button( "Remove" );
        valRemove.EventModifyParam += push_button_remove_this_op;

        winOp.add_value( "Reverse", op.m_isReverse );
        winOp.add_value( "Hermite", op.m_isHermite );
        winOp.add_value( "Cycle", op.m_cycle, 0.0001f, 60 );
        winOp.add_value( "Min", op.m_min, -360, 360 );
        winOp.add_value( "Max", op.m_max, -360, 360 );
      }
    }

    private void push_button_operator_position( object sender, EventArgs e )
    {
      var val = sender as Value;
      var winModel = ( val.Parent.Parent.Parent );
      var atModel = winModel.Tag as AtModel;

      // 位置操作の追加
      if ( atModel != null )
      {
        // Translation operators use the same defaults and slider ranges as scaling ones.
        var op = new LaTransformObj.SingleValueOp();
        op.Axis = (EXYZ)val.Tag;
        op.Min = 0;
        op.Max = 1;
        op.SRT = ETransform.Translation;
        atModel.m_transformObj.@operator += op;

        // 操作インターフェイスを追加
        var winOp = val.Parent.add_window( "PosOp" + op.Axis.ToString() );
        winOp.Tag = op;
        var valRemove = winOp.add_button( "Remove" );
        valRemove.EventModifyParam += push_button_remove_this_op;

        winOp.add_value( "Reverse", op.m_isReverse );
        winOp.add_value( "Hermite", op.m_isHermite );
        winOp.add_value( "Cycle", op.m_cycle, 0.0001f, 10 );
        winOp.add_value( "Min", op.m_min, -10, 10 );
        winOp.add_value( "Max", op.m_max, -10, 10 );
      }
    }

    private void push_button_remove_this_op( object sender, EventArgs e )
    {
      var val = sender as Value;

      // winOp is the op window, whose Tag is the operator. Two levels up is Transform, whose Tag
      // is the LaTransformObj.
      var winOp = ( val.Parent );
      var op = winOp.Tag as LaTransformObj.TransformOp;
      var winTransform = ( winOp.Parent.Parent );
      var objTransform = winTransform.Tag as LaTransformObj;

      // The operator leaves the transform before its window leaves Operator.
      objTransform.@operator -= op;
      winOp.Parent.node -= winOp;
    }

    private void push_button_attach_op( object sender, EventArgs e )
    {
      var val = sender as Value;

      // The path runs from the button to Operator, then to Transform, then to the model window.
      var winModel = ( val.Parent.Parent.Parent );
      var atModel = winModel.Tag as AtModel;


      if ( atModel != null )
      {
        // Any AttachOp entry under Operator is taken off by name. A new one is added once the
        // matrices below are computed.
        val.Parent.window -= "AttachOp";
        // ベースシェルを取得
        var baseShells = new List<LaShell>();
        foreach ( var shell in m_actor.AttachContext.Shells )
        {
          if ( shell.ConnectShell == null )
          {
            baseShells.Add( shell );
          }
        }


        // ベースシェルにアタッチ情報を
        var atModelList = new List<AtModel>();
        atModelList.Add( atModel );
        // null_attach takes the single model and every base shell by ref, just as apply_attach
        // does in push_button_attach.
        m_actor.AttachContext.null_attach( ref atModelList, ref baseShells );

        // The patch of the first attach entry supplies the shell, depth and tangent vectors for
        // the null-attach matrix.
        var patch = m_actor.AttachContext.m_aAttach[ 0 ].m_pPatch;

        atModel.m_nullAtVert.calc_matrix( ref atModel.m_matNullAt, ref patch.m_avecShell, ref patch.m_avecDepth, ref patch.m_avecTangent );
        atModel.IsNullAt = true;

        // matRel solves matRel * matNullAt = m_matGlobal in XNA's row-vector order. With unit
        // scale, the model stays where it was once it follows the attach point.
        var matInv = atModel.m_matNullAt;
        Matrix.Invert( ref matInv, out matInv );
        var matRel = atModel.m_matGlobal * matInv;

        // Scale is reset to one. The rotation comes back as Euler angles and is multiplied by
        // ToDegrees(1), about 57.3, because the Rotation sliders use degrees.
        atModel.m_transformObj.Scale = Vector3.One;
        atModel.m_transformObj.Rot = MatrixUtil.get_euler_angle( matRel ) * MathHelper.ToDegrees( 1 );
        var pos = matRel.Translation;
        atModel.m_transformObj.Position = new Vector3( pos.X, pos.Y, pos.Z );
        atModel.m_transformObj.calc_matrix();

        // The AttachOp window shows the fit vertex, the depth and each Index/Weight pair
        // read-only. For example, Index0 and Weight0 show the first of m_weightNum entries.
        var winAttachOp = val.Parent.add_window( "AttachOp" );
        var valRemove = winAttachOp.add_button( "Remove" );
        valRemove.EventModifyParam += push_button_remove_attach_op;


        winAttachOp.add_vector3("FitVertex", new Vector3Obj( atModel.m_nullAtVert.m_fitVertex ), new Vector3( -1 ), new Vector3(1) ).ReadOnly = true;
        winAttachOp.add_value("Depth", new FloatObj( atModel.m_nullAtVert.Depth ), -1, 1).ReadOnly = true;

        for ( int i = 0; i < atModel.m_nullAtVert.m_weightNum; i++ )
        {
          winAttachOp.add_value( "Index" + i, new IntObj( atModel.m_nullAtVert.m_index[ i ] ), 0, 1000 ).ReadOnly = true;
          winAttachOp.add_value( "Weight" + i, new FloatObj( atModel.m_nullAtVert.m_weight[ i ] ), 0, 1 ).ReadOnly = true;
        }
      }
    }

    private void push_button_remove_attach_op( object sender, EventArgs e )
    {
      var val = sender as Value;

      var winAttachOp = val.Parent;
      var winOperator = ( winAttachOp.Parent );
      var winTransform = ( winOperator.Parent );
      // The path runs from the Remove button to AttachOp, then Operator, then Transform, then the
      // model window whose Tag is the AtModel.
      var atModel = ( winTransform.Parent ).Tag as AtModel;

      atModel.IsNullAt = false;
      // IsNullAt is turned off first. Then modify_parent is called with the model's current parent
      // bone name.
      atModel.modify_parent( m_actor.Skeleton, atModel.Parent.Name );
      winAttachOp.Parent.node -= winAttachOp;
    }

    private void push_button_remove_op( object sender, EventArgs e )
    {
      var val = sender as Value;

      var winModel = ( val.Parent.Parent.Parent );
      var atModel = winModel.Tag as AtModel;

      if ( atModel != null )
      {
        // Clears every operator and every op window under Operator. If the model was
        // null-attached, it is returned to its bone parent the same way Remove on AttachOp does
        // it.
        atModel.m_transformObj.clear_operator();
        val.Parent.remove_all_window();
        if ( atModel.IsNullAt )
        {
          atModel.IsNullAt = false;
          atModel.modify_parent( m_actor.Skeleton, atModel.Parent.Name );
        }
      }
    }

    private void push_button_identity( object sender, EventArgs e )
    {
      var val = sender as Value;

      var winModel = ( val.Parent.Parent.Parent );
      var atModel = winModel.Tag as AtModel;

      if ( atModel != null )
      {
        // Only m_transformObj is reset here; the operator windows are not touched.
        atModel.m_transformObj.set_identity();
      }
    }
    #endregion
    #region ウインドウ初期化

    /// <summary>
    /// Builds windows for models named baseName with a letter suffix, e.g. numKind 3 gives "hairA",
    /// "hairB", "hairC".
    /// </summary>
    public void init_model_color_window( string baseName, int numKind, Window parentWin )
    {
      for ( int i = 0; i < numKind; i++ )
      {
        string name = baseName + (char)( 'A' + i );
        init_model_color_window( name, parentWin, false );
      }
    }

    public Window init_model_color_window( string name, Window parentWin, bool duplicate )
    {
      // A name that finds no model passes null on, which yields an empty window named NoName.
      var atModel = m_actor.AttachContext.find_model( name );
      return init_model_color_window( atModel, parentWin, duplicate );
    }

    public Window init_model_color_window( AtModel atModel, Window parentWin, bool duplicate )
    {
      // A missing model still gets an empty window, named "NoName" as a nameless mesh is.
      var win = parentWin.add_window( atModel != null ? atModel.Name : "NoName" );
      // The Tag holds the AtModel. Operator handlers, loaders and modify_parent_skel read it back
      // from this window.
      win.EventModifyParam += modify_param_object;
      win.Tag = atModel;

      if ( atModel != null )
      {
        var valVisibility = win.add_value( "Visibility", atModel.VisibilityObj );
        valVisibility.EventModifyParam += modify_model_visible;
        valVisibility.EventModifyParam += modify_model_visible_color;

        var valConnectVtx = win.add_value( "ConnectVertex", atModel.m_connectVertex );
        valConnectVtx.EventModifyParam += modify_connect_vertex;

        // Called once by hand, so the header colour matches the model's visibility before any
        // edit.
        modify_model_visible_color( valVisibility, EventArgs.Empty );

        // Original models can be attached and duplicated; duplicates only get Remove.
        if ( !duplicate )
        {
          var valAttach = win.add_value( "Attach", atModel.IsAttachObj );
          valAttach.EventModifyParam += modify_model_visible;

          var valAttachMode = win.add_button( "ApplyAttach" );
          valAttachMode.EventModifyParam += push_button_attach;

          var valDuplicate = win.add_button( "Duplicate" );
          valDuplicate.EventModifyParam += push_button_duplicate;
        }
        else
        {
          // 複製モデルには削除可能
          var valRemove = win.add_button( "Remove" );
          valRemove.EventModifyParam += push_button_remove;
        }

        var valSelect = win.add_button( "Select" );
        valSelect.EventModifyParam += push_button_select;

        // The Parent control starts at the id of the model's current bone. Edits go to
        // modify_parent_skel, and loaded ids go to modify_parent_load through the load timing
        // event.
        var valParent = win.add_parent( "Parent", m_actor.Skeleton.get_node_id( atModel.Parent.Name ), m_actor.AttachContext, m_actor.Skeleton );
        valParent.EventModifyParam += modify_parent_skel;
        valParent.EventLoadTiming += modify_parent_load;


        int meshNum = 0;
        foreach ( var mesh in atModel.Model.Meshes )
        {
          // Materials is read with the mesh index, so each mesh needs a material at the same
          // position.
          var material = atModel.Materials[ meshNum ];
          string name2 = "NoName";
          if ( mesh.Name != null ) name2 = mesh.Name;

          var winMesh = win.add_window( name2 );
          // A mesh window's Tag is its material.
          winMesh.Tag = material;
          winMesh.EventModifyParam += modify_param_object;

          var valShellNormal = winMesh.add_value( "ShellNormal", mesh.m_isShellNormal );
          valShellNormal.EventModifyParam += recreate_merge_mesh;
          valShellNormal.DisplayName = "外殻法線使用";

          var winShader = winMesh.add_window( "Shader" );
          winShader.Head.DisplayName = "シェーダー";
          // Radio buttons cover ShaderType values 0 to 2 only.
          for ( int i = 0; i < 3; i++ )
          {
            var type = ( (ShaderType)i );
            winShader.add_radio_button( type.ToString(), material.m_shaderType, i );
          }
          winShader.EventModifyParam += recreate_merge_mesh;

          // CullNone and CullCounterClockwiseFace are radio buttons sharing m_cullMode. Each one
          // sets the int value of its CullMode.
          var valCullNone = winMesh.add_radio_button( "CullNone", material.m_cullMode, (int)CullMode.None );
          valCullNone.EventModifyParam += recreate_merge_mesh;
          valCullNone.DisplayName = "両面描画";

          var valCullCW = winMesh.add_radio_button( "CullCounterClockwiseFace", material.m_cullMode, (int)CullMode.CullCounterClockwiseFace );
          valCullCW.EventModifyParam += recreate_merge_mesh;
          valCullCW.DisplayName = "表面描画";

          // DrawPriority runs from 1 to 10, and a change rebuilds the merged mesh.
          var valDrawPaiority = winMesh.add_value( "DrawPriority", material.m_drawPriority, 1, 10 );
          valDrawPaiority.EventModifyParam += recreate_merge_mesh;
          valDrawPaiority.DisplayName = "描画優先度";

          winMesh.add_vector3( "DIFFUSE", material.m_diffuse, new Vector3( 0 ), new Vector3( 2 ) );
          winMesh.add_value( "ALPHA", material.m_alpha, 0, 1 );
          winMesh.add_vector3( "AMBIENT", material.m_ambient, new Vector3( 0 ), new Vector3( 2 ) );
          winMesh.add_vector3( "SPECULAR", material.m_specular, new Vector3( 0 ), new Vector3( 2 ) );
          winMesh.add_value( "SPECPOWER", material.m_specularPower, 0, 500 );
          winMesh.add_value( "REFLECTION", material.m_reflection, 0, 2 );
          winMesh.add_value( "SPEC_NUM", material.m_specNum, 0, 8 );
          winMesh.add_value( "ShadowFactor", material.m_shadowFactor, 0, 2 );
          winMesh.add_value( "BumpFactor", material.m_bumpFactor, -10, 10 );
          // These Texture and BumpTex values are the ones modify_texture_info looks up by name on
          // this window.
          winMesh.add_texture( "Texture", material.m_texName );
          winMesh.add_texture( "BumpTex", material.m_texBumpName );

          meshNum++;
        }

        // Shape controls appear only for models with shape weights, each slider running from -3 to
        // 3. For example, a model with 6 weights gets Shape0 to Shape5.
        if ( atModel.ShapeWeight.m_weight.Count > 0 )
        {
          win.add_radio_button( "Linear", atModel.ShapeWeight.m_interpType, (int)ShapeInterpType.Inear );
          win.add_radio_button( "Weight", atModel.ShapeWeight.m_interpType, (int)ShapeInterpType.Weight );
          win.add_value( "LinearWeight", atModel.ShapeWeight.m_linearWeight, -3, 3 );
          for ( int i = 0; i < atModel.ShapeWeight.m_weight.Count; i++ )
          {
            win.add_value( "Shape" + i, atModel.ShapeWeight.m_weight[ i ], -3, 3 );
          }
        }

        // Transform is added last, after the mesh windows and shape controls, which fixes its
        // position in the model window.
        init_add_transform( win, atModel );
      }

      return win;
    }

    private void modify_parent_skel( object sender, EventArgs e )
    {
      var val = (Value)sender;
      // The value sits directly in the model window, whose Tag is the AtModel.
      var atModel = ( ( val.Parent ) ).Tag as AtModel;
      if ( atModel != null )
      {
        int boneId = (int)val.m_value;
        // Negative ids mean no bone, and the parent is left unchanged.
        if ( boneId >= 0 )
        {
          // The id indexes Skeleton.Nodes, and modify_parent takes that node's name.
          atModel.modify_parent( m_actor.Skeleton, m_actor.Skeleton.Nodes[ boneId ].Name );
        }
      }
    }

    private void modify_parent_load( object sender, EventArgs e )
    {
      // Registered on the Parent value's load timing event, so a loaded bone id is applied the
      // same way as an edit.
      var val = (Value)sender;
      var atModel = ( ( val.Parent ) ).Tag as AtModel;
      if ( atModel != null )
      {
        int boneId = (int)val.m_value;
        // Negative ids mean no bone, and the parent is left unchanged, as in modify_parent_skel.
        if ( boneId >= 0 )
        {
          atModel.modify_parent( m_actor.Skeleton, m_actor.Skeleton.Nodes[ boneId ].Name );
        }
      }
    }

    #endregion

    #region 読み込み処理

    /// <summary>
    /// Saved colour data is read as three values per mesh starting at index 1; mesh i uses 3i+1 to
    /// 3i+3, e.g. mesh 2 uses 7, 8 and 9. Meshes past the saved data keep their colours.
    /// </summary>
    private void modify_material( AtModel atModel, AvtObject window )
    {
      if ( window != null )
      {
        int numParam = window.m_param.Count();
        for ( int i = 0, iMax = atModel.Model.Meshes.Count; i < iMax; i++ )
        {
          // The test needs the last of the three indexes to be in range. For example, 10 params
          // cover meshes 0 to 2, up to index 9, and mesh 3 keeps its colour.
          if ( ( i * 3 + 3 ) < numParam )
          {
            float r = (float)window.m_param[ i * 3 + 1 ].m_value;
            float g = (float)window.m_param[ i * 3 + 2 ].m_value;
            float b = (float)window.m_param[ i * 3 + 3 ].m_value;
            // The same colour goes into both diffuse and ambient.
            atModel.Materials[ i ].m_diffuse.X = r;
            atModel.Materials[ i ].m_diffuse.Y = g;
            atModel.Materials[ i ].m_diffuse.Z = b;
            atModel.Materials[ i ].m_ambient.X = r;
            atModel.Materials[ i ].m_ambient.Y = g;
            atModel.Materials[ i ].m_ambient.Z = b;
          }
        }

        // When the model has a weight list, a saved Shape00 param sets its linear shape weight.
        if ( atModel.ShapeWeight.m_weight != null )
        {
          var param = window.find_param( "Shape00" );
          if ( param != null )
          {
            atModel.ShapeWeight.m_linearWeight.Value = (float)param.m_value;
          }
        }
      }
    }

    /// <summary>
    /// Same layout, but aMtl maps each mesh to the colour slot it reads; meshes beyond aMtl are
    /// left alone.
    /// </summary>
    private void modify_material( AtModel atModel, AvtObject window, int[] aMtl )
    {
      if ( window != null )
      {
        int numParam = window.m_param.Count();
        for ( int i = 0, iMax = atModel.Model.Meshes.Count; i < iMax; i++ )
        {
          if ( i < aMtl.Count() )
          {
            // For example, aMtl {0, 0, 1} gives meshes 0 and 1 the colour at params 1 to 3, and
            // mesh 2 the colour at params 4 to 6.
            int i3 = aMtl[ i ];
            if ( ( i3 * 3 + 3 ) < numParam )
            {
              float r = (float)window.m_param[ i3 * 3 + 1 ].m_value;
              float g = (float)window.m_param[ i3 * 3 + 2 ].m_value;
              float b = (float)window.m_param[ i3 * 3 + 3 ].m_value;
              atModel.Materials[ i ].m_diffuse.X = r;
              atModel.Materials[ i ].m_diffuse.Y = g;
              atModel.Materials[ i ].m_diffuse.Z = b;
              atModel.Materials[ i ].m_ambient.X = r;
              atModel.Materials[ i ].m_ambient.Y = g;
              atModel.Materials[ i ].m_ambient.Z = b;
            }
          }
        }

        if ( atModel.ShapeWeight.m_weight != null )
        {
          var param = window.find_param( "Shape00" );
          if ( param != null )
          {
            atModel.ShapeWeight.m_linearWeight.Value = (float)param.m_value;
          }
        }
      }
    }

    /// <summary>
    /// Like the aMtl overload, and also sets reflection on every recoloured material.
    /// </summary>
    private void modify_material( AtModel atModel, AvtObject window, int[] aMtl, float refl )
    {
      // Unlike the other overloads, this one also skips a null model.
      if ( window != null && atModel != null )
      {
        int numParam = window.m_param.Count();
        for ( int i = 0, iMax = atModel.Model.Meshes.Count; i < iMax; i++ )
        {
          if ( i < aMtl.Count() )
          {
            int i3 = aMtl[ i ];
            if ( ( i3 * 3 + 3 ) < numParam )
            {
              float r = (float)window.m_param[ i3 * 3 + 1 ].m_value;
              float g = (float)window.m_param[ i3 * 3 + 2 ].m_value;
              float b = (float)window.m_param[ i3 * 3 + 3 ].m_value;
              atModel.Materials[ i ].m_diffuse.X = r;
              atModel.Materials[ i ].m_diffuse.Y = g;
              atModel.Materials[ i ].m_diffuse.Z = b;
              atModel.Materials[ i ].m_ambient.X = r;
              atModel.Materials[ i ].m_ambient.Y = g;
              atModel.Materials[ i ].m_ambient.Z = b;
              atModel.Materials[ i ].m_reflection.Value = refl;
            }
          }
        }

        if ( atModel.ShapeWeight.m_weight != null )
        {
          var param = window.find_param( "Shape00" );
          if ( param != null )
          {
            atModel.ShapeWeight.m_linearWeight.Value = (float)param.m_value;
          }
        }
      }
    }

    /// <summary>
    /// The id picks a letter variant, e.g. id 1 on "hair" shows "hairB".
    /// </summary>
    public void change_visibility( int id, string name, int numKind, AvtObject window )
    {
      // Only the chosen variant is shown; other variants keep their current visibility.
      string nameA = name + (char)( 'A' + id );
      var atModel = m_actor.AttachContext.find_model( nameA );
      if ( atModel != null )
      {
        atModel.Visibility = true;
        // Colours come from the SWindow object named after the variant. If there is none,
        // modify_material leaves the materials alone.
        modify_material( atModel, window.find_obj( "SWindow", nameA ) );
      }
    }

    public void change_visibility( string name, int numKind, AvtObject window )
    {
      // Works like the id overload, but takes the name as it is, with no letter suffix.
      var atModel = m_actor.AttachContext.find_model( name );
      if ( atModel != null )
      {
        atModel.Visibility = true;
        modify_material( atModel, window.find_obj( "SWindow", name ) );
      }
    }

    public void change_visibility( int id, string name, int numKind, AvtObject window, int[] aMtl )
    {
      string nameA = name + (char)( 'A' + id );
      var atModel = m_actor.AttachContext.find_model( nameA );
      if ( atModel != null )
      {
        atModel.Visibility = true;
        modify_material( atModel, window.find_obj( "SWindow", nameA ), aMtl );
      }
    }

    /// <summary>
    /// Variants with no saved flag, or a false one, are hidden.
    /// </summary>
    public void change_visibility_bool( AvtObject obj, string name, int numKind, AvtObject window )
    {
      for ( int i = 0; i < numKind; i++ )
      {
        string nameA = name + (char)( 'A' + i );
        // For example, numKind 2 on hair checks the params hairA and hairB, and shows each model
        // only if its param is true.
        bool isVisible = false;
        {
          var param = obj.find_param( nameA );
          if ( param != null && (bool)param.m_value ) isVisible = true;
        }

        var atModel = m_actor.AttachContext.find_model( nameA );
        if ( atModel != null )
        {
          atModel.Visibility = isVisible;
          modify_material( atModel, window.find_obj( "SWindow", nameA ) );
        }
      }
    }
    #endregion

    #region セーブ・ロード

    /// <summary>
    /// Walks the whole window tree after a load so visibility colours and textures match the loaded
    /// values.
    /// </summary>
    public void init_visibility_window_color(Window win)
    {
      // Only model windows carry a Visibility value in this tree, so this step recolours their
      // headers.
      var valVisibility = win.find_value("Visibility");
      if ( valVisibility != null )
      {
        modify_model_visible_color( valVisibility, EventArgs.Empty );
      }

      // Mesh windows carry Texture. Their parent is the model window, and the mesh is matched by
      // name so its textures are resolved again.
      var valTex = win.find_value( "Texture" );
      if ( valTex != null )
      {
        var winMesh = win;
        var winModel = winMesh.Parent;
        var atModel = m_actor.AttachContext.find_model( winModel.Name );
        if ( atModel != null )
        {
          int num = 0;
          for ( num = 0; num < atModel.Model.Meshes.Count; num++ )
          {
            if ( atModel.Model.Meshes[ num ].Name == winMesh.Name )
            {
              modify_texture_info( winMesh, atModel.Model.Meshes[ num ], atModel.Materials[ num ] );
            }
          }
        }
      }

      // Recurses through every child window, so the whole subtree below win is refreshed.
      foreach ( var childWin in win.Children )
      {
        init_visibility_window_color( childWin );
      }
    }

    /// <summary>
    /// Loads a preset by name. With paramOnly set, a cached merge model makes it return at once;
    /// otherwise values are applied and the merged result is built or reused and cached under the
    /// name.
    /// </summary>
    public void load( string fileName, bool paramOnly )
    {
      // Nothing loads until init_avatar_interface has built the tree.
      if ( m_avatarWin == null ) return;

      // ストア済みオブジェクトをロード
      MergeModel mm = null;
      // For example, a second call load("x", true) after x was cached returns here without
      // touching anything.
      if( m_actor.AttachContext.StoredMergeModel.TryGetValue(fileName, out mm))
      {
        if ( paramOnly ) return;
      }

      // セルカテゴリの修正情報を削除
      foreach ( var shell in m_actor.AttachContext.Shells)
      {
        // Shell category data is rebuilt before any values are applied.
        shell.make_category_data();
      }

      // ロード対象がStoreModelにあったら切り替える。
      if ( mm != null )
      {
        m_actor.AttachContext.MergeModel = mm;

        // A cached model restores window values from its stored tree first; file or book data read
        // below can still override them.
        load_from_mergemodel( mm );
      }

      // File.Exists checks Content/ plus this path plus .avb, while m_content.Load is given the
      // path without the prefix or extension.
      string filePath = m_actor.FolderName + "/savedata/" + fileName;

      // キャラクターブック
      if ( m_actor.CharData != null )
      {
        // A character book entry takes priority. The .avb file is tried only when the actor has no
        // CharData.
        AvtObject obj = null;
        if ( m_actor.CharData.m_avtObjectDic.TryGetValue( fileName, out obj ) )
        {
          // A SaveData window inside the saved AvatarSystem selects load_for_tobal3; without one,
          // load_for_gorof is used.
          var objAvatarSys = obj.find_obj("SWindow", "AvatarSystem");
          if (objAvatarSys != null)
          {
            var objSaveData = objAvatarSys.find_obj( "SWindow", "SaveData" );
            if ( objSaveData != null )
            {
              load_for_tobal3( objAvatarSys );
            }
            else
            {
              load_for_gorof( objAvatarSys );
            }
          }
        }
      }
      // 読み込み処理を通常ルートに戻す
      else if ( System.IO.File.Exists( "Content/" + filePath + ".avb" ) )
      {
        var avatar = m_content.Load<AvtObject>( filePath );

        var objAvatarSys = avatar.find_obj("SWindow", "AvatarSystem");

        if ( objAvatarSys != null )
        {
          var objSaveData = objAvatarSys.find_obj( "SWindow", "SaveData" );
          if ( objSaveData != null )
          {
            load_for_tobal3( objAvatarSys );
          }
          else
          {
            load_for_gorof( objAvatarSys );
          }
        }
      }


      // パラメータのみロード
      if ( paramOnly )
      {
        // A param-only load still caches a new merge model on the first load, so later loads by
        // that name are served from the cache.
        if ( mm == null )
        {
          // 初めて作られたデフォルトコスチュームをマージしてストア。

          m_actor.AttachContext.MergeModel = new MergeModel( m_actor.AttachContext.m_CharAmbience, m_actor.AttachContext.m_alpha, m_actor.AttachContext.m_ShadowFactor );
          m_actor.AttachContext.MergeModel.StoredWindow = StoredWindow.create( m_avatarWin );
          // This Add is reached only when the name was not cached, so each name enters the
          // dictionary once.
          m_actor.AttachContext.StoredMergeModel.Add( fileName, m_actor.AttachContext.MergeModel );
        }
        return;
      }
      
      // メッシュの初期化
      m_actor.Skeleton.calc_skeleton( 0 );
      // The skeleton is recomputed at time 0 and the eyes updated before the shells are updated
      // against the first attach patch.
      modify_param_eye( m_eyeTransformWin, EventArgs.Empty );
      if ( m_actor.AttachContext.m_aAttach.Count > 0 )
      {
        foreach ( var pCMesh in m_actor.AttachContext.ControlMeshes )
        {
          m_actor.AttachContext.update_shell( m_actor.AttachContext.m_aAttach[ 0 ].m_pPatch, m_actor.Skeleton, 0, ConstructionHistory.History, true );
        }
      }

      // マージデータの初期化
      m_actor.AttachContext.update_transform();
      // The env and character textures are applied again from the values just loaded.
      modify_env_tex(null, System.EventArgs.Empty);
      this.modify_char_tex( m_charTexValue, null );

      // A first load also refreshes window colours and textures, then stores a new MergeModel
      // under fileName.
      if ( mm == null )
      {
        // 可視状態とカラー情報を初期化
        init_visibility_window_color( m_avatarWin );

        // 初めて作られたコスチュームをマージしてストア。
        m_actor.AttachContext.MergeModel = new MergeModel( m_actor.AttachContext.m_CharAmbience, m_actor.AttachContext.m_alpha, m_actor.AttachContext.m_ShadowFactor );
        // This StoredWindow snapshot is what load_from_mergemodel_node later replays by position.
        m_actor.AttachContext.MergeModel.StoredWindow = StoredWindow.create( m_avatarWin );
        m_actor.AttachContext.StoredMergeModel.Add( fileName, m_actor.AttachContext.MergeModel );
      }
      else
      {
        // ストア済みのマージデータを利用。
        m_actor.AttachContext.MergeModel = mm;
        // A cached model only needs its material values copied, not a mesh rebuild.
        m_actor.AttachContext.merge_mesh_material_copy();
      }
    }

    /// <summary>
    /// Fast path for an already merged model: restore values and book data, then copy materials
    /// without rebuilding meshes.
    /// </summary>
    public void load_fast( MergeModel mergeModel, string fileName )
    {
      // Unlike load, this touches no shells, skeleton or .avb file, and adds nothing to
      // StoredMergeModel.
      m_actor.AttachContext.MergeModel = mergeModel;
      load_from_mergemodel( mergeModel );
      modify_env_tex(null, System.EventArgs.Empty);

      // キャラクタブックから情報をロード
      if ( m_actor.CharData != null )
      {
        AvtObject obj = null;
        if ( m_actor.CharData.m_avtObjectDic.TryGetValue( fileName, out obj ) )
        {
          var objAvatarSys = obj.find_obj("SWindow", "AvatarSystem");
          if (objAvatarSys != null)
          {
            var objSaveData = objAvatarSys.find_obj( "SWindow", "SaveData" );
            if ( objSaveData != null )
            {
              load_for_tobal3( objAvatarSys );
            }
            else
            {
              load_for_gorof( objAvatarSys );
            }
          }
        }
      }

      // Eye values, transforms and materials are refreshed once, after both the stored values and
      // the book data have been applied.
      modify_param_eye(m_eyeTransformWin, System.EventArgs.Empty);
      m_actor.AttachContext.update_transform();
      m_actor.AttachContext.merge_mesh_material_copy();
    }

    public void load_for_tobal3(AvtObject objAvatarSys)
    {
      if ( m_avatarWin != null )
      {
        // The walk starts at the root with no model; it picks models up from window Tags as it
        // descends.
        load_for_tabal3_node( objAvatarSys, m_avatarWin, null );
        // Bone lengths and window colours are refreshed once, after the whole tree is filled.
        modify_param_bone_len(null, System.EventArgs.Empty);
        init_visibility_window_color( m_avatarWin );
      }
    }

    /// <summary>
    /// Applies saved params to a window by name and recurses through children, recreating
    /// duplicates, operators and attach data that the default tree does not contain.
    /// </summary>
    private void load_for_tabal3_node( AvtObject objAvatarSys, Window win, AtModel atModel )
    {
      // バリュー設定
      foreach ( var val in win.Values )
      {
        // Each value takes the saved param with its own name from this level of the saved tree.
        // Values without a matching param keep their current state.
        switch ( val.Type )
        {
          case EValType.Bool:
            {
              var param = objAvatarSys.find_param( val.Name );
              if ( param != null )
              {
                var valX = (BoolObj)val.m_value;
                valX.Value = (bool)param.m_value;
              }
              break;
            }
          case EValType.Float:
            {
              var param = objAvatarSys.find_param( val.Name );
              if ( param != null )
              {
                var valX = (FloatObj)val.m_value;
                valX.Value = (float)param.m_value;
              }
              break;
            }
          case EValType.Int:
            {
              var param = objAvatarSys.find_param( val.Name );
              if ( param != null )
              {
                var valX = (IntObj)val.m_value;
                valX.Value = (int)param.m_value;
              }
              break;
            }
          // IntLimit values are filled exactly like plain Int values.
          case EValType.IntLimit:
            {
              var param = objAvatarSys.find_param( val.Name );
              if ( param != null )
              {
                var valX = (IntObj)val.m_value;
                valX.Value = (int)param.m_value;
              }
              break;
            }
          case EValType.Vector:
            {
              var param = objAvatarSys.find_param( val.Name );
              if ( param != null )
              {
                var valX = (Vector3Obj)val.m_value;
                valX.Value = (Vector3)param.m_value;
              }
              break;
            }
          case EValType.Texture:
          case EValType.StorageTexture:
            {
              var param = objAvatarSys.find_param( val.Name );
              if ( param != null )
              {
                // Textures go through modify_texture rather than a direct assignment.
                val.modify_texture( (string)param.m_value );
              }
              break;
            }
          case EValType.Parent:
            {
              var param = objAvatarSys.find_param( val.Name );
              if ( param != null )
              {
                // Parent is restored here by bone name, whereas the stored-window path restores it
                // by id.
                val.modify_parent( (string)param.m_value );
              }
              break;
            }
          default:
            break;
        }
      }

      // チルドレン設定
      foreach ( var child in objAvatarSys.m_child )
      {
        // An existing IsLoadable window is filled in place. Other saved children are matched by
        // name below and recreated.
        var winChild = win.find_window( child.m_name );
        if ( winChild != null && winChild.IsLoadable )
        {
          // The closest model window above is carried down so operator and attach nodes know their
          // model.
          var am = winChild.Tag as AtModel;
          if ( am != null )
          {
            atModel = am;
          }

          load_for_tabal3_node( child, winChild, atModel );
          // load_timing_event runs after the child's values are set, so load timing handlers such
          // as modify_param_skel_transform see the loaded values.
          winChild.load_timing_event();
        }
        // モデルの複製復元
        else if ( child.m_name == "Duplicate" )
        {
          var duplicateWin = win.find_window( "Duplicate" );
          if ( duplicateWin == null )
          {
            duplicateWin = win.add_window( "Duplicate" );
          }
          foreach ( var c in child.m_child )
          {
            // The Duplicate group sits in a model window, so win.Name is the base model's name.
            // Each copy is loaded from that base and renamed to the saved name.
            string baseName = win.Name;
            var baseAtModel = m_actor.AttachContext.add_model( m_content, m_actor.Skeleton, baseName );
            baseAtModel.Name = c.m_name;
            init_model_color_window( baseAtModel.Name, duplicateWin, true );
          }

          // The group's saved values are then loaded into the recreated duplicate windows, matched
          // by name.
          load_for_tabal3_node( child, duplicateWin, atModel );
        }
        // その他オペレーター
        else if ( child.m_name == "SclOpX" )
        {
          // The operator is recreated through the button handler so the model and the window tree
          // stay in step; the window it creates is then filled.
          push_button_operator_scaling( win.find_value( "SclOpX" ), EventArgs.Empty );
          var winOp = win.find_window( "SclOpX" );
          load_for_tabal3_node( child, winOp, atModel );
        }
        else if ( child.m_name == "SclOpY" )
        {
          push_button_operator_scaling( win.find_value( "SclOpY" ), EventArgs.Empty );
          var winOp = win.find_window( "SclOpY" );
          load_for_tabal3_node( child, winOp, atModel );
        }
        else if ( child.m_name == "SclOpZ" )
        {
          push_button_operator_scaling( win.find_value( "SclOpZ" ), EventArgs.Empty );
          var winOp = win.find_window( "SclOpZ" );
          load_for_tabal3_node( child, winOp, atModel );
        }
        else if ( child.m_name == "RotOpX" )
        {
          push_button_operator_rotation( win.find_value( "RotOpX" ), EventArgs.Empty );
          var winOp = win.find_window( "RotOpX" );
          load_for_tabal3_node( child, winOp, atModel );
        }
        else if ( child.m_name == "RotOpY" )
        {
          push_button_operator_rotation( win.find_value( "RotOpY" ), EventArgs.Empty );
          var winOp = win.find_window( "RotOpY" );
          load_for_tabal3_node( child, winOp, atModel );
        }
        else if ( child.m_name == "RotOpZ" )
        {
          push_button_operator_rotation( win.find_value( "RotOpZ" ), EventArgs.Empty );
          var winOp = win.find_window( "RotOpZ" );
          load_for_tabal3_node( child, winOp, atModel );
        }
        else if ( child.m_name == "PosOpX" )
        {
          push_button_operator_position( win.find_value( "PosOpX" ), EventArgs.Empty );
          var winOp = win.find_window( "PosOpX" );
          load_for_tabal3_node( child, winOp, atModel );
        }
        else if ( child.m_name == "PosOpY" )
        {
          push_button_operator_position( win.find_value( "PosOpY" ), EventArgs.Empty );
          var winOp = win.find_window( "PosOpY" );
          load_for_tabal3_node( child, winOp, atModel );
        }
        else if ( child.m_name == "PosOpZ" )
        {
          push_button_operator_position( win.find_value( "PosOpZ" ), EventArgs.Empty );
          var winOp = win.find_window( "PosOpZ" );
          load_for_tabal3_node( child, winOp, atModel );
        }
        else if ( child.m_name == "AttachOp" )
        {
          // atModel is the model carried down from the nearest model window, since AttachOp sits
          // under that model's Operator window.
          atModel.IsNullAt = true;
          atModel.m_nullAtVert = new LaVertex();

          // The saved node must carry both Depth and FitVertex.
          atModel.m_nullAtVert.Depth = (float)( child.find_param( "Depth" ).m_value );
          atModel.m_nullAtVert.m_fitVertex = (Vector3)( child.find_param( "FitVertex" ).m_value );

          int allocate = 0;
          // 何個のデータが保存されているか
          while ( child.find_param( "Index" + allocate ) != null )
          {
            allocate++;
          }
          // allocate is the count of consecutive Index params; for example, Index0 to Index2 give
          // 3. The loops below then run to m_weightNum.
          atModel.m_nullAtVert.allocate = allocate;

          for ( int i = 0; i < atModel.m_nullAtVert.m_weightNum; i++ )
          {
            var paramIndex = child.find_param( "Index" + i );
            atModel.m_nullAtVert.m_index[ i ] = (int)paramIndex.m_value;
            var paramWeight = child.find_param( "Weight" + i );
            atModel.m_nullAtVert.m_weight[ i ] = (float)paramWeight.m_value;
          }

          // アタッチオペレーターを作成
          var winAttachOp = win.add_window( "AttachOp" );
          // Builds the same read-only layout that push_button_attach_op does.
          var valRemove = winAttachOp.add_button( "Remove" );
          valRemove.EventModifyParam += push_button_remove_attach_op;


          winAttachOp.add_vector3( "FitVertex", new Vector3Obj( atModel.m_nullAtVert.m_fitVertex ), new Vector3( -1 ), new Vector3( 1 ) ).ReadOnly = true;
          winAttachOp.add_value( "Depth", new FloatObj( atModel.m_nullAtVert.Depth ), -1, 1 ).ReadOnly = true;

          for ( int i = 0; i < atModel.m_nullAtVert.m_weightNum; i++ )
          {
            winAttachOp.add_value( "Index" + i, new IntObj( atModel.m_nullAtVert.m_index[ i ] ), 0, 1000 ).ReadOnly = true;
            winAttachOp.add_value( "Weight" + i, new FloatObj( atModel.m_nullAtVert.m_weight[ i ] ), 0, 1 ).ReadOnly = true;
          }

        }
        else if ( child.m_name == "PuruPuru" )
        {
          // Here win is the cluster window, whose Tag is the ShellCluster. Two levels up is the
          // shell window, whose Tag is the LaShell.
          var cluster = win.Tag as ShellCluster;
          var winClusterList = ( win.Parent );
          var winShell = ( winClusterList.Parent );
          var lashell = ( winShell.Tag as LaShell );
          cluster.m_puru = new ShellPuruPuru();
          cluster.m_puru.init( lashell, cluster );

          // ShellEditor builds the PuruPuru window, which is then filled from the saved node.
          var winPuruPuru = ShellEditor.make_purupuru_window( win, cluster );

          load_for_tabal3_node( child, winPuruPuru, atModel );
        }
        else if ( child.m_name == "Cloth" )
        {
          var cluster = win.Tag as ShellCluster;
          var winClusterList = ( win.Parent );
          var winShell = ( winClusterList.Parent );
          var lashell = ( winShell.Tag as LaShell );
          // Cloth is recreated the same way as PuruPuru, with its own window maker.
          cluster.m_cloth = new ShellCloth();
          cluster.m_cloth.init( lashell, cluster );

          var winCloth = ShellEditor.make_cloth_window( win, cluster );

          load_for_tabal3_node( child, winCloth, atModel );

        }
      }
    }

    public void load_from_mergemodel( MergeModel mergeModel )
    {
      // Replays the StoredWindow kept in the MergeModel over the live tree, starting at the root
      // with no model.
      load_from_mergemodel_node( mergeModel.StoredWindow, m_avatarWin, null );
      modify_param_bone_len( null, System.EventArgs.Empty );

    }

    /// <summary>
    /// Like the named loader, but matches values and children by position in win.Nodes, so the
    /// window tree must be built in the same order as when it was stored; positions outside the
    /// list are skipped.
    /// </summary>
    private void load_from_mergemodel_node( StoredWindow storedWin, Window win, AtModel atModel )
    {
      // バリュー設定
      foreach ( var storedParam in storedWin.m_params )
      {
        Node node = null;
        Value val = null;
        // m_valueID indexes win.Nodes, which holds both values and windows. A node that is not a
        // Value is skipped.
        if ( storedParam.m_valueID < win.Nodes.Count() )
        {
          node = win.Nodes[ storedParam.m_valueID ];
          val = node as Value;
        }
        
        
        if ( val != null )
        {
          switch ( val.Type )
          {
            case EValType.Bool:
              {
                var valX = (BoolObj)val.m_value;
                valX.Value = (bool)storedParam.m_value;
              }
              break;
            case EValType.Float:
              {
                var valX = (FloatObj)val.m_value;
                valX.Value = (float)storedParam.m_value;
              }
              break;
            case EValType.Int:
              {
                var valX = (IntObj)val.m_value;
                valX.Value = (int)storedParam.m_value;
              }
              break;
            case EValType.IntLimit:
              {
                var valX = (IntObj)val.m_value;
                valX.Value = (int)storedParam.m_value;
              }
              break;
            case EValType.Vector:
              {
                var valX = (Vector3Obj)val.m_value;
                valX.Value = (Vector3)storedParam.m_value;
              }
              break;
            case EValType.Texture:
            case EValType.StorageTexture:
              {
                val.modify_texture( (string)storedParam.m_value );
              }
              break;
            case EValType.Parent:
              // Parent is stored here as an int bone id.
              val.modify_parent( (int)storedParam.m_value);
              break;
            default:
              break;
          }
        }
      }



      // チルドレン設定
      foreach ( var child in storedWin.m_children )
      {
        Node node = null;
        Window childWin = null;

        int count = win.Nodes.Count();

        // m_winID indexes the same Nodes list. A window at that position must have been built in
        // the same order as when it was stored.
        if ( child.m_winID < count )
        {
          node = win.Nodes[ child.m_winID ];
          childWin = node as Window;
        }

        if ( childWin != null && childWin.IsLoadable )
        {
          var am = childWin.Tag as AtModel;
          if ( am != null )
          {
            atModel = am;
          }

          load_from_mergemodel_node( child, childWin, atModel );
          childWin.load_timing_event();
        }
        // モデルの複写復元
        else if ( child.m_name == "Duplicate" )
        {
          var duplicateWin = win.find_window( "Duplicate" );
          if ( duplicateWin == null )
          {
            duplicateWin = win.add_window( "Duplicate" );
          }
          foreach ( var c in child.m_children )
          {
            // Duplicates are taken from the current merge model instead of being loaded again.
            var at = m_actor.AttachContext.MergeModel.get_at_model( c.m_name );
            if ( at != null )
            {
              // Each reused model is added back to the context's model list and to the skeleton
              // before its window is built.
              m_actor.AttachContext.m_aModel.Add( at );
              m_actor.Skeleton.node += at;
              init_model_color_window( at, duplicateWin, true );
            }
          }

          // The group's stored values are then replayed by position into the rebuilt duplicate
          // windows.
          load_from_mergemodel_node( child, duplicateWin, atModel );
        }
        else if ( child.m_name == "SclOpX" )
        {
          // Operators are recreated through their button handlers, as in the named loader, and the
          // new op window is then filled by position.
          push_button_operator_scaling( win.find_value( "SclOpX" ), EventArgs.Empty );
          var winOp = win.find_window( "SclOpX" );
          load_from_mergemodel_node( child, winOp, atModel );
        }
        else if ( child.m_name == "SclOpY" )
        {
          push_button_operator_scaling( win.find_value( "SclOpY" ), EventArgs.Empty );
          var winOp = win.find_window( "SclOpY" );
          load_from_mergemodel_node( child, winOp, atModel );
        }
        else if ( child.m_name == "SclOpZ" )
        {
          push_button_operator_scaling( win.find_value( "SclOpZ" ), EventArgs.Empty );
          var winOp = win.find_window( "SclOpZ" );
          load_from_mergemodel_node( child, winOp, atModel );
        }
        else if ( child.m_name == "RotOpX" )
        {
          push_button_operator_rotation( win.find_value( "RotOpX" ), EventArgs.Empty );
          var winOp = win.find_window( "RotOpX" );
          load_from_mergemodel_node( child, winOp, atModel );
        }
        else if ( child.m_name == "RotOpY" )
        {
          push_button_operator_rotation( win.find_value( "RotOpY" ), EventArgs.Empty );
          var winOp = win.find_window( "RotOpY" );
          load_from_mergemodel_node( child, winOp, atModel );
        }
        else if ( child.m_name == "RotOpZ" )
        {
          push_button_operator_rotation( win.find_value( "RotOpZ" ), EventArgs.Empty );
          var winOp = win.find_window( "RotOpZ" );
          load_from_mergemodel_node( child, winOp, atModel );
        }
        else if ( child.m_name == "PosOpX" )
        {
          push_button_operator_position( win.find_value( "PosOpX" ), EventArgs.Empty );
          var winOp = win.find_window( "PosOpX" );
          load_from_mergemodel_node( child, winOp, atModel );
        }
        else if ( child.m_name == "PosOpY" )
        {
          push_button_operator_position( win.find_value( "PosOpY" ), EventArgs.Empty );
          var winOp = win.find_window( "PosOpY" );
          load_from_mergemodel_node( child, winOp, atModel );
        }
        else if ( child.m_name == "PosOpZ" )
        {
          push_button_operator_position( win.find_value( "PosOpZ" ), EventArgs.Empty );
          var winOp = win.find_window( "PosOpZ" );
          load_from_mergemodel_node( child, winOp, atModel );
        }
        else if ( child.m_name == "AttachOp" )
        {
          // atModel is the model carried down from the nearest model window above this Operator.
          atModel.IsNullAt = true;
          atModel.m_nullAtVert = new LaVertex();

          // The count is derived from the param total, assuming three other params plus an
          // Index/Weight pair per entry, e.g. 9 params give 3 pairs.
          int allocate = ( child.m_params.Length - 3 ) / 2;
          atModel.m_nullAtVert.allocate = allocate;

          // アタッチオペレーターを作成
          var winAttachOp = win.add_window( "AttachOp" );
          var valRemove = winAttachOp.add_button( "Remove" );
          valRemove.EventModifyParam += push_button_remove_attach_op;


          winAttachOp.add_vector3( "FitVertex", new Vector3Obj( atModel.m_nullAtVert.m_fitVertex ), new Vector3( -1 ), new Vector3( 1 ) ).ReadOnly = true;
          winAttachOp.add_value( "Depth", new FloatObj( atModel.m_nullAtVert.Depth ), -1, 1 ).ReadOnly = true;

          for ( int i = 0; i < atModel.m_nullAtVert.m_weightNum; i++ )
          {
            winAttachOp.add_value( "Index" + i, new IntObj( atModel.m_nullAtVert.m_index[ i ] ), 0, 1000 ).ReadOnly = true;
            winAttachOp.add_value( "Weight" + i, new FloatObj( atModel.m_nullAtVert.m_weight[ i ] ), 0, 1 ).ReadOnly = true;
          }

          // The read-only fields are added first so the load below fills them, and their values
          // are then copied back into the vertex.
          load_from_mergemodel_node( child, winAttachOp, atModel );

          // The vertex takes its depth, fit vertex and Index/Weight pairs back from the read-only
          // fields, once the load has filled them.
          atModel.m_nullAtVert.Depth = winAttachOp.get_float_value("Depth");
          atModel.m_nullAtVert.m_fitVertex = winAttachOp.get_vector3_value("FitVertex");

          for ( int i = 0; i < atModel.m_nullAtVert.m_weightNum; i++ )
          {
            atModel.m_nullAtVert.m_index[i] = winAttachOp.get_int_value("Index" + i);
            atModel.m_nullAtVert.m_weight[i] = winAttachOp.get_float_value( "Weight" + i );
          }
        }
        else if ( child.m_name == "PuruPuru" )
        {
          // The cluster and shell are found exactly as in the named loader before the PuruPuru
          // window is rebuilt and filled.
          var cluster = win.Tag as ShellCluster;
          var winClusterList = ( win.Parent );
          var winShell = ( winClusterList.Parent );
          var lashell = ( winShell.Tag as LaShell );
          cluster.m_puru = new ShellPuruPuru();
          cluster.m_puru.init( lashell, cluster );

          var winPuruPuru = ShellEditor.make_purupuru_window( win, cluster );

          load_from_mergemodel_node( child, winPuruPuru, atModel );
        }
        else if ( child.m_name == "Cloth" )
        {
          var cluster = win.Tag as ShellCluster;
          var winClusterList = ( win.Parent );
          var winShell = ( winClusterList.Parent );
          var lashell = ( winShell.Tag as LaShell );
          cluster.m_cloth = new ShellCloth();
          cluster.m_cloth.init( lashell, cluster );

          var winCloth = ShellEditor.make_cloth_window( win, cluster );

          load_from_mergemodel_node( child, winCloth, atModel );

        }
      }
    }
    #endregion
  }
}
