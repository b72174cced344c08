// Part of the engine stand-in: UnityEngine's AnimationCurve and Keyframe (Hermite curves evaluated as Unity does).
using System;

namespace UnityEngine
{
	public struct Keyframe
	{
		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}

		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	public class AnimationCurve
	{
		Keyframe[] curveKeys;

		public AnimationCurve()
		{
			curveKeys = new Keyframe[0];
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			curveKeys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
			Array.Sort(curveKeys, (a, b) => a.time.CompareTo(b.time));
		}

		// Before the first key and after the last the end values hold (Unity's default clamp).
		public float Evaluate(float time)
		{
			int count = curveKeys.Length;
			if (count == 0)
			{
				return 0f;
			}
			if (count == 1 || time <= curveKeys[0].time)
			{
				return curveKeys[0].value;
			}
			if (time >= curveKeys[count - 1].time)
			{
				return curveKeys[count - 1].value;
			}
			int i = 1;
			while (curveKeys[i].time < time)
			{
				i++;
			}
			Keyframe k0 = curveKeys[i - 1];
			Keyframe k1 = curveKeys[i];
			float dt = k1.time - k0.time;
			if (dt <= 0f)
			{
				return k1.value;
			}
			// An infinite tangent makes a step: the earlier key's value holds until the next key.
			if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
			{
				return k0.value;
			}
			float s = (time - k0.time) / dt;
			float s2 = s * s;
			float s3 = s2 * s;
			float h00 = 2f * s3 - 3f * s2 + 1f;
			float h10 = s3 - 2f * s2 + s;
			float h01 = -2f * s3 + 3f * s2;
			float h11 = s3 - s2;
			return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
		}
	}
}
