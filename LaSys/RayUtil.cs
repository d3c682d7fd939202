using Microsoft.Xna.Framework;

namespace LaSys
{
    public static class RayUtil
    {
        /// <summary>
        /// The ray through a cursor position given as MouseControl.mouse_position (-1 to 1, Y
        /// down), from the near plane into the scene.
        /// </summary>
        public static void calc_cursor_ray(Camera cam, Vector2 cursor, out Ray ray)
        {
            Vector3 near = new Vector3(cursor.X, -cursor.Y, 0.0f);
            Vector3 far = new Vector3(cursor.X, -cursor.Y, 1.0f);
            Vector3Util.conv2Dto3Dvis(ref near, cam);
            Vector3Util.conv2Dto3Dvis(ref far, cam);
            ray = new Ray(near, Vector3.Normalize(far - near));
        }

        public static void get_screen_ray(Camera cam, Vector2 screenPos, out Ray ray)
        {
            calc_cursor_ray(cam, screenPos, out ray);
        }
    }
}
