/*
 * Drives an actor's blinking, eye direction and hair sway each frame. init collects the face and
 * hair models that exist in the actor's AttachContext and sets up an AutoShape spring on the
 * skeleton. update then runs the blink, the eye target and the hair wave in that order, so an
 * eye-target choice made during a blink takes effect in the same frame. m_fMepachi holds the blink
 * state: while negative it counts up as a wait, and from 0 it climbs toward 2 at a random speed
 * before a new wait is chosen.
 */
using System;
using System.Collections.Generic;
using LaSys;
using Microsoft.Xna.Framework;

namespace ActionGame
{
    // 表情や毛などのギミック用クラス
    public class ActorGimmick
    {
        private Actor m_actor;

        // メパチ計算制御
        private float m_fMepachi;
        private float m_fMepachiSpeed;

        // 表情半目の強さ(0.0〜1.0)
        private float m_fMepachiMax;

        // メパチ制御フラグ
        private bool m_mepachiLock;
        /// <summary>
        /// When false, the phase just keeps growing past 2 and no new blink is scheduled.
        /// </summary>
        private bool m_mepachiAuto;

        // 閉じ目切り替え
        private bool m_eyeTargetEneble;

        // 表情に連動するモデルリスト
        private List<AtModel> m_faceModel = new List<AtModel>();

        // 毛制御クラス
        private AutoShape m_hairAutoShape;
        private List<AtModel> m_hairModel = new List<AtModel>();

        private float m_hairTime;
        float hairSpeed = (float)Math.PI * 2.0f;

        bool isHairType = true;


        public float MepachiMax
        {
            get { return m_fMepachiMax; }
            set { m_fMepachiMax = value; }
        }


        public AutoShape HairAutoShape
        {
            get { return m_hairAutoShape; }
        }


        public ActorGimmick(Actor actor)
        {
            m_actor = actor;

            // Starting at -1 makes the first blink begin after one second.
            m_fMepachi = -1.0f;
            m_fMepachiSpeed = 0.0f;
            m_fMepachiMax = 0.0f;
            m_mepachiLock = false;
            m_mepachiAuto = true;
            m_eyeTargetEneble = false;
        }


        public void init()
        {
            // Without an AttachContext both model lists stay empty and HairAutoShape stays null,
            // which update_hair_wave checks for.
            if (m_actor.AttachContext != null)
            {
                // 表情と連動するモデルデータ一覧
                string[] faceModels = new string[]
                {
                "face/faceA"
                , "face/beckii_face"
                , "face/beck_face"
                , "face/beck_faceUV"
                , "model/face"
                , "matsuge/matsugeA"
                , "matsuge/matsugeB"
                , "matsuge/matsugeC"
                , "matsuge/matsugeD"
                , "matsuge/beckii_matsuge"
                };
                // Names missing from the model are skipped, so a character can have any subset of
                // these.
                foreach (string name in faceModels)
                {
                    AtModel model = m_actor.AttachContext.find_model(name);
                    if (model != null)
                    {
                        m_faceModel.Add(model);
                    }
                }


                // 毛制御
                {
                    string[] hairs = new string[]
                    {
                        "hair/beckii_hair"
                        ,"hair/w_hairA"
                    };
                    foreach (string name in hairs)
                    {
                        AtModel model = m_actor.AttachContext.find_model(name);
                        if (model != null)
                        {
                            m_hairModel.Add(model);
                        }
                    }

                    // 毛計算初期化
                    m_hairAutoShape = new AutoShape();
                    m_hairAutoShape.skeleton = m_actor.Skeleton;
                    m_hairAutoShape.reference = "j_kubi";
                    m_hairAutoShape.Spring = 1.0f;
                    m_hairAutoShape.Infl = 2.0f;
                    m_hairAutoShape.AirResistance = 0.0f;
                    m_hairAutoShape.AttenuationTime = 500;
                    m_hairAutoShape.MaxSpeed = 1;
                    m_hairAutoShape.MaxModify = 1.5f;
                    m_hairAutoShape.GravityAccel = Microsoft.Xna.Framework.Vector3.Zero;
                    m_hairAutoShape.direction = "c+Y-Z2,9";
                }
            }
        }


        /// <summary>
        /// フレーム時の表情制御
        /// </summary>
        /// <param name="elapsed"></param>
        public void update(Camera cam, float elapsed)
        {
            update_mepachi(elapsed);

            update_eye_dir(cam);

            update_hair_wave(elapsed);
        }


        private void start_mepachi(float speed)
        {
            // A small positive value starts the blink phase just above zero.
            m_fMepachi = 0.01f;

            if (speed >= 0)
            {
                m_fMepachiSpeed = speed;
            }
            else
            {
                // A negative speed asks for a random one from 0.6 to 18.6 per second, so going
                // from 0 to 2 takes from about 0.11 s up to about 3.3 s.
                m_fMepachiSpeed = (float)(LaGraphic.random.NextDouble() * 18 + .6);
            }
        }


        /// <summary>
        /// フレーム時のメパチ更新
        /// </summary>
        /// <param name="elapsed"></param>
        private void update_mepachi(float elapsed)
        {
            if (m_fMepachi < 0)
            {
                // 時間待ち
                m_fMepachi += elapsed;
                if (m_fMepachi >= 0)
                {
                    start_mepachi(-1);
                }
            }
            else
            {
                // Remembers whether the phase was below 1 before this step, so crossing 1 is seen
                // only once per blink.
                bool bef = (m_fMepachi < 1);

                // メパチ動作
                m_fMepachi += m_fMepachiSpeed * elapsed;

                if (m_mepachiLock)
                {
                    // A locked blink holds at 1 and never schedules another one.
                    if (m_fMepachi > 1.0f)
                    {
                        m_fMepachi = 1.0f;
                    }
                }
                else
                {
                    if (m_fMepachi > 2.0f)
                    {
                        if (m_mepachiAuto)
                        {
                            // The next wait is a random length of up to 1.6 seconds.
                            m_fMepachi = (float)(-  LaGraphic.random.NextDouble() * 1.6);
                        }
                    }
                    else if (bef && m_fMepachi >= 1.0f)
                    {
                        // Two coin flips: half the time the flag is left as it was, and otherwise
                        // it is set true or false with equal chance, so each has a 25% chance.
                        if (LaGraphic.random.NextDouble() < 0.5)
                        {
                            {
                                m_eyeTargetEneble = ((LaGraphic.random.Next(65535) & 1) == 0);
                            }
                        }
                    }
                }
            }

            // 目のカーブ計算
            float value = 0;
            if (m_fMepachi > 0)
            {
                // 1.0までが開いている(1.0〜1.2まで)
                value = FloatUtil.zero_hermite(m_fMepachi - 1);
            }

            // 表情のスキン
            value = value * (1.0f - m_fMepachiMax) + m_fMepachiMax;
            foreach (AtModel model in m_faceModel)
            {
                model.shape_weight = value;
            }
        }


        private void update_eye_dir(Camera cam)
        {
            if (m_eyeTargetEneble == true)
            {
                // The eye target is the camera position, so the eyes look at the viewer while the
                // flag is set.
                m_actor.Skeleton.set_eye_target(true, cam.m_pos);
            }
            else
            {
                m_actor.Skeleton.set_eye_target(false, Microsoft.Xna.Framework.Vector3.Zero);
            }
        }


        private void update_hair_wave(float elapsed)
        {
            // Runs only when at least one hair model was found and the spring exists.
            if (m_hairModel != null && m_hairModel.Count > 0 && m_hairAutoShape != null)
            {
                m_hairTime += elapsed;

                // The spring is stepped first so that WaveUnits reflect this frame.
                m_hairAutoShape.doit(elapsed);
                foreach (AutoShape.WaveUnit wave in m_hairAutoShape.WaveUnits)
                {
                    // Only wave units with bit 64 set in their direction drive the hair.
                    if ((wave.m_nDirection & 64) > 0)
                    {
                        // 波の位置を取得
                        float val = 0;
                        float tu = wave.m_shapeCircle / 2.0f/ (float)(Math.PI);
                        // A circle value past 2π ends this wave's effect.
                        if (tu > 1)
                        {
                            val = 0;
                        }
                        else
                        {
                            val = (float)Math.Cos(wave.m_shapeCircle) * wave.m_shapeWeight * m_hairAutoShape.MaxModify;
                        }

                        // isHairType is true from its initializer, so a plain cosine with a
                        // one-second period replaces the spring value, swinging between -1.5 and
                        // 1.5.
                        if (isHairType)
                        {
                            var tw = m_hairTime * hairSpeed;
                            val = (float)(Math.Cos(tw) * m_hairAutoShape.MaxModify);

                        }

                        // モデルにウェイトを反映させる
                        foreach (AtModel model in m_hairModel)
                        {
                            // At m_hairTime 0.5 the cosine is -1, so val is -1.5, the overall
                            // weight is -0.5, weight 1 gets 1.5 and weight 2 gets 0.
                            model.shape_weight = val + 1.0f;
                            if (model.ShapeWeight.m_weight.Count > 2)
                            {
                                // The signed value is split into two weights that are never
                                // negative: weight 1 takes the negative swing and weight 2 the
                                // positive one.
                                if (val < 0)
                                {
                                    model.ShapeWeight.m_weight[1].Value = -val;
                                    model.ShapeWeight.m_weight[2].Value = 0;
                                }
                                else
                                {
                                    model.ShapeWeight.m_weight[1].Value = 0;
                                    model.ShapeWeight.m_weight[2].Value = val;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
