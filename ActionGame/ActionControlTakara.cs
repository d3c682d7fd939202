/*
 * An action control for the Takara actor. Its setup, per-frame update and wall-hit overrides all
 * have empty bodies, so it adds no logic or collision response of its own.
 */
using Microsoft.Xna.Framework;
using LaSys;
using LaSys.Device;

namespace ActionGame
{
    /// <summary>
    /// Takara用アクションコントロール
    /// </summary>
    public class ActionControlTakara : ActionControl
    {
        /// <summary>
        /// No setup of its own.
        /// </summary>
        public override void init_after()
        {
        }

        public override void update_action(float prevFrame, float curFrame, float elapsed)
        {
        }

        public override void hit_plane(Plane plane,
                                    Vector3 hitPos,
                                    ColiRaySphere coliRay,
                                    float elapsed,
                                    Vector3 planeVel,
                                    Vector3 targetPos)
        {
        }
    }
}
