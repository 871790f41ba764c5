// Stands in for Unity's Mathf: only the members the game's scripts call.
using System.Globalization;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = 3.14159274f;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = PI * 2f / 360f;

        public static float Abs(float f)
        {
            return System.Math.Abs(f);
        }

        public static int Abs(int value)
        {
            return System.Math.Abs(value);
        }

        public static float Ceil(float f)
        {
            return (float)System.Math.Ceiling(f);
        }

        public static int CeilToInt(float f)
        {
            return (int)System.Math.Ceiling(f);
        }

        public static float Floor(float f)
        {
            return (float)System.Math.Floor(f);
        }

        public static int FloorToInt(float f)
        {
            return (int)System.Math.Floor(f);
        }

        // Like Unity (System.Math.Round): halves round to the nearest even number.
        public static float Round(float f)
        {
            return (float)System.Math.Round(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)System.Math.Round(f);
        }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                value = min;
            }
            else if (value > max)
            {
                value = max;
            }
            return value;
        }

        public static float Clamp01(float value)
        {
            if (value < 0f)
            {
                return 0f;
            }
            if (value > 1f)
            {
                return 1f;
            }
            return value;
        }

        public static float Cos(float f)
        {
            return (float)System.Math.Cos(f);
        }

        public static float Sin(float f)
        {
            return (float)System.Math.Sin(f);
        }

        public static float Tan(float f)
        {
            return (float)System.Math.Tan(f);
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static float Pow(float f, float p)
        {
            return (float)System.Math.Pow(f, p);
        }

        public static float Sqrt(float f)
        {
            return (float)System.Math.Sqrt(f);
        }

        public static float Repeat(float t, float length)
        {
            return Clamp(t - Floor(t / length) * length, 0f, length);
        }

        public static float DeltaAngle(float current, float target)
        {
            float delta = Repeat(target - current, 360f);
            if (delta > 180f)
            {
                delta -= 360f;
            }
            return delta;
        }

        // Unity's critically damped spring (Game Programming Gems 4, ch. 1.10).
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            smoothTime = Max(0.0001f, smoothTime);
            float omega = 2f / smoothTime;
            float x = omega * deltaTime;
            float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = current - target;
            float originalTarget = target;
            float maxChange = maxSpeed * smoothTime;
            change = Clamp(change, -maxChange, maxChange);
            target = current - change;
            float temp = (currentVelocity + omega * change) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if (originalTarget - current > 0f == output > originalTarget)
            {
                // Overshot: snap to the target and stop (Unity computes (output - target) / deltaTime, i.e. 0).
                output = originalTarget;
                currentVelocity = 0f;
            }
            return output;
        }

        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            return SmoothDampAngle(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
        }

        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
        {
            target = current + DeltaAngle(current, target);
            return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, deltaTime);
        }

        // Formats a component the way Unity's (Mono) ToString does: invariant culture, no "-0.0".
        internal static string Format(float value, string format)
        {
            string s = value.ToString(format, CultureInfo.InvariantCulture);
            if (s.Length > 0 && s[0] == '-' && s.Trim('-', '0', '.') == "")
            {
                s = s.Substring(1);
            }
            return s;
        }
    }
}
