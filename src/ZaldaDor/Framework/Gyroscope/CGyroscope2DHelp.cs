/*
 * Turns the device's gyroscope attitude into a small 2D tilt value on each axis, in the range -1
 * to 1. Run enables the gyroscope when the device supports it, and Stop disables it; both reset
 * the value to zero. OnUpdate is meant to be driven each frame. It computes at most once per frame
 * and stores the result that CurValue returns.
 */
using UnityEngine;

namespace ZaldaDor.Framework.Gyroscope
{
    /// <summary>
    /// gyroscope 通用处理类
    /// </summary>
    public static class CGyroscope2DHelp
    {
        /// <summary>
        /// 激活陀螺仪
        /// </summary>
        public static void Run()
        {
            // Support is checked again on every Run. On devices without a gyroscope, OnUpdate
            // returns false and CurValue stays zero.
            s_bEnableGyroscope = SystemInfo.supportsGyroscope;
            if (s_bEnableGyroscope)
            {
                Input.gyro.enabled = true;
            }
            s_curVal.Set(0.0f, 0.0f);
        }

        /// <summary>
        /// 关闭陀螺仪
        /// </summary>
        public static void Stop()
        {
            if (s_bEnableGyroscope)
            {
                Input.gyro.enabled = false;
            }
            s_curVal.Set(0.0f, 0.0f);
        }

        /// <summary>
        /// 获取当前陀螺仪的值
        /// </summary>
        public static Vector2 CurValue
        {
            get
            {
                return s_curVal;
            }
            private set { }
        }

        /// <summary>
        /// 驱动函数
        /// </summary>
        /// <returns>返回是否驱动计算</returns>
        public static bool OnUpdate()
        {
            if (!s_bEnableGyroscope)
            {
                return false;
            }
            int curFrameCnt = Time.frameCount;	/* cache current frame count value */
            // A repeated call within the same frame keeps the earlier value and still returns
            // true.
            if (curFrameCnt == s_lastFrameCnt)
            {
                return true;	/* return true to shield for other process. */
            }
            s_lastFrameCnt = curFrameCnt;
            Quaternion attitude = Input.gyro.attitude;
            Vector3 eulerAngles = attitude.eulerAngles;
            // Multiplying by the inverse of a pure z rotation removes roll, leaving tilt around x
            // and y.
            Quaternion quad = Quaternion.Euler(0, 0, eulerAngles.z);
            Vector3 edAngle = (Quaternion.Inverse(quad) * Input.gyro.attitude).eulerAngles;
            float x = edAngle.y;
            // Unity Euler angles lie in 0 to 360, so anything above 180 is shifted negative; for
            // example 350 becomes -10.
            if(x > 180.0f)
            {
                x = x - 360.0f;
            }
            // The angle is clamped to ±25 degrees and scaled by 0.04, giving -1 to 1; for example
            // -10 becomes -0.4.
            x = 0.04f * Mathf.Clamp(x, -25.0f, 25.0f);
            float y = edAngle.x;
            if(y > 180.0f)
            {
                y = y - 360.0f;
            }
            // The y output is negated, so an x-angle of 25 gives -1.
            y = (-0.04f) * Mathf.Clamp(y, -25.0f, 25.0f);
            s_curVal.Set(x, y);
            return true;
        }

        /// <summary>
        /// 是否支持并启用陀螺仪
        /// </summary>
        private static bool s_bEnableGyroscope = false;

        /// <summary>
        /// 上一次计算时的帧数
        /// </summary>
        private static int s_lastFrameCnt = -1;

        /// <summary>
        /// 当前陀螺仪的值
        /// </summary>
        private static Vector2 s_curVal = Vector2.zero;
    } // end of class CGyroscope2DHelp
}
