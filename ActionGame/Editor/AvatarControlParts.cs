using System;
using System.Linq;
using LaSys;

namespace ActionGame.Editor
{
  public partial class AvatarControl
  {
    /// <summary>
    /// The parts of an avatar; each name is also the folder its models are read from.
    /// </summary>
    public enum PARTS_KIND
    {
      body, eye, face, hair, hand, hat, matsuge, mayu, megane, mouth, pants, shirt, shoes, socks, hoho, model,
    }

    /// <summary>
    /// Applies the bone length sliders to the skeleton.
    /// </summary>
    public void modify_param_bone_len( object o, EventArgs e )
    {
      var skel = m_actor.Skeleton as LaSkeletonBrush;
      if ( skel != null )
      {
        skel.set_all_bone_length();
      }
    }

    /// <summary>
    /// Loads a save of the older layout, which has no SaveData window: every part is hidden, then
    /// each letter variant ("hair/w_hairA", "hair/w_hairB", ...) is shown when the part's window
    /// holds its flag as true, and recoloured from the variant's own window.
    /// </summary>
    public void load_for_gorof( AvtObject objAvatarSys )
    {
      foreach ( PARTS_KIND kind in Enum.GetValues( typeof( PARTS_KIND ) ) )
      {
        invisible( kind );
        string name = kind.ToString();
        var objPart = objAvatarSys.find_obj( "SWindow", char.ToUpper( name[0] ) + name.Substring( 1 ) );
        if ( objPart == null ) continue;
        var variants = m_partsModel[(int)kind].Where( m => char.IsUpper( m.Name[m.Name.Length - 1] ) )
          .GroupBy( m => m.Name.Substring( 0, m.Name.Length - 1 ) );
        foreach ( var group in variants )
        {
          int numKind = group.Max( m => m.Name[m.Name.Length - 1] - 'A' ) + 1;
          change_visibility_bool( objPart, group.Key, numKind, objPart );
        }
      }
    }
  }
}
