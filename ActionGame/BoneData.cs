/*
 * Defines the body types and their names, and builds one static BoneInfo per listed body from
 * fixed literal values. These values describe hit-detection bones for the EZ, AvatarGirl and
 * Dolian bodies.
 */
using LaSys;

/// <summary>
/// Only static members, so every user reads the same shared arrays and instances.
/// </summary>
public class BoneData
{
    /// <summary>
    /// MpLlManly is set to EZ, so both equal 0. AvatarGirl is 1, Dolian is 2, and Max is 3.
    /// </summary>
    public enum EBodyType
    {
        EZ,
        MpLlManly = EZ,
        AvatarGirl,
        Dolian,
        Max,
    }

    /// <summary>
    /// The names follow the enum values 0 to 2, and the array length equals Max.
    /// </summary>
    public static string[] s_bodyType =
    {
        "EZ",
        "AvatarGirl",
        "Dolian"
    };

    //当たり判定ボーン情報
    public static BoneInfo s_ezChar = new
    BoneInfo(
        //a
        2.2f,
        4.0f,
        1.3f,
        2.0f,
        1.4f,
        1.4f,
        //big range
        -1.1f,
        0.0f,
        -1.0f,

        //big range
        -1.1f,
        0.0f,
        1.0f,

        //bodyRange)
        2.4f,
        2.4f,
        2.4f,
        2.4f,
        1,
        1,

        0.3f,
        0.3f,
        -0.4f,
        0.0f,

        -0.9f,
        -0.4f,
        0.0f,
       0.9f,

        4.0f,
        4.3f,
        4.0f,
        4.3f,
        1.3f,
        1.3f,
        1.2f,
        1.2f
        );
    //AvatarGirl
    public static BoneInfo s_avatarChar = new
    BoneInfo(
        1.1f,
        2.1f,
        0.69f,
        1.63f,
        1.1f * 1f,
        1.1f * 1f,//a


        -0.50f,
        0.17f,
        0f,//big range

        -0.50f,
       0.17f,
        0f,

        //bodyRange)
        1.5f,
        1.5f,
        1.5f,
        1.5f,
        1,
        1,

        0.5f,
        0.5f,
        -0.50f,
        -0.025f,


         -0.6f,
        -0.50f,
        -0.025f,
        0.6f,

        2.2f,//a
        2.2f,
        2.2f,
        2.2f,
        1.3f,
        1.3f,
        0.77f,
        0.77f
        );
    //ドリアン
    public static BoneInfo s_dolianChar = new
     BoneInfo(
         1.94f,
        3.11f,
        0.68f,
        1.63f,
       1.36f * 1f,
        1.36f * 1f,//a
        -0.72f,
        0.179f,
        0f,//big range

        -0.72f,
        0.179f,
        0f,

        //bodyRange)
        2.45f,
        2.45f,
        2.45f,
        2.45f,
        1,
        1,

        0.5f,
        0.5f,
        -0.50f,
        -0.025f,
         -0.67f,
        -0.50f,
        -0.025f,
        0.67f,

        4.26f,//a
        4.12f,
        4.26f,
        4.12f,
        1.3f,
        1.3f,
        0.77f,
        0.77f
        );
}
