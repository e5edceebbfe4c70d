using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class UniversalFunc
{
	/// <summary>
	/// Inclusive, with the bounds in either order: (5, 10, 0) and (5, 0, 10) are both true.
	/// </summary>
	public static bool isBeetween(float num1, float num2, float num3)
	{
		return (num1 <= num2 && (num1 >= num3)) || (num1 >= num2 && num1 <= num3);
	}

	public static bool isExist(Transform tf, Transform[] list)
	{
		if (list == null) return false;
		for (int q = 0; q < list.Length; q++)
			if (tf == list[q]) return true;
		return false;
	}

	/// <summary>
	/// A null list gives false.
	/// </summary>
	public static bool isExist(string tf, string[] list)
	{
		if (list == null) return false;
		for (int q = 0; q < list.Length; q++)
			if (tf.Equals(list[q])) return true;
		return false;
	}
	/// <summary>
	/// Convert vector2 to rotation angle
	/// </summary>
	/// <param name="up">Direction; (1,0), (0,1), (-1,0) and (0,-1) give 0, 90, 180 and -90 angle rotation, respectively</param>
	/// <param name="offset">The angle delta</param>
	/// <returns>Return angle as quaternion with "Z" axis</returns>
	public static Quaternion vector2toQuaternion(this Vector2 up, float offset = 0)
	{
		float a = offset + Mathf.Atan2(up.y, up.x) * Mathf.Rad2Deg;
		return Quaternion.AngleAxis(a, Vector3.forward);
	}

	/// <summary>
	/// Clamp
	/// </summary>
	/// <param name="value">Value to be clamp</param>
	/// <param name="min">The minimum</param>
	/// <param name="max">The maximum</param>
	/// <param name="loop">If true (and value is smaller than min or bigger than max), the value wraps around between min and max</param>
	/// <returns>Return the value between min and max</returns>
	public static float clamp(float value, float min, float max, bool loop)
	{
		// The bounds may come in either order. With loop, 370 in 0..360 gives 10 and -30 gives
		// 330; the bounds themselves stay.
		float result = value;
		var leftNum = System.Math.Min(min, max);
		var rightNum = System.Math.Max(min, max);
		float delta = rightNum - leftNum;
		// Equal bounds return min at once, which also keeps the wrapping loops below from running
		// forever.
		if (delta == 0)
		{
			return min;
		}
		if (loop)
		{
			while (result < leftNum)
			{
				result += delta;
			}
			while (result > rightNum)
			{
				result -= delta;
			}
		}
		else
		{
			if (result < leftNum)
			{
				result = leftNum;
			}
			else if (result > rightNum)
			{
				result = rightNum;
			}
		}
		return result;
	}

	public static Vector2 moveTo(Vector2 from, Vector2 to, float amount)
	{
		float distance = Vector2.Distance(from, to);
		// Never overshoots: from (0,0) to (3,4), an amount of 10 gives (3,4) and an amount of 1
		// gives (0.6,0.8).
		if (distance <= amount)
		{
			return new Vector2(to.x, to.y);
		}
		return Vector2.Lerp(from, to, amount / distance);
	}

	public static int laydau(float a)
	{
		// Zero counts as positive.
		return a >= 0 ? 1 : -1;
	}

	/// <summary>
	/// Degrees counterclockwise from +x in [0, 360): (1,0) gives 0, (0,1) 90, (-1,0) 180 and (0,-1)
	/// 270.
	/// </summary>
	public static float vector2ToAngle(Vector2 vector2)
	{
		float angle;

		if (vector2.x < 0)
			angle = 360 - Mathf.Atan2(vector2.x, vector2.y) * Mathf.Rad2Deg * -1;
		else
			angle = Mathf.Atan2(vector2.x, vector2.y) * Mathf.Rad2Deg;

		angle -= 90;
		angle = -angle;

		if (angle >= 360)
			angle -= 360;
		if (angle < 0)
			angle += 360;

		return angle;
	}

	public static float offsetOfAngle(float a1, float a2)
	{
		// This is a1 - a2 wrapped into -180..180: (10, 350) gives 20 and (350, 10) gives -20.
		float delta = a1 - a2 + 180;
		if (delta >= 360)
		{
			delta = delta % 360;
		}
		if (delta < 0)
		{
			delta = delta % 360;
			delta += 360;
		}
		delta -= 180;
		return delta;
	}

	public static Color parseColor(string hex)
	{
		if (hex == null) return new Color(1, 1, 1, 1);

		if (hex.StartsWith("#"))
		{
			hex = hex.Substring(1);
		}

		if (hex.StartsWith("0x"))
		{
			hex = hex.Substring(2);
		}

		// Null, or a length other than 6 or 8 once the prefix is stripped, gives white; a non-hex
		// digit makes byte.Parse throw.
		if (hex.Length != 6 && hex.Length != 8) return new Color(1, 1, 1, 1);
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		byte a = hex.Length == 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;

		// Color32 maps bytes to 0..1, so "#FF8000" gives (1, about 0.5, 0, 1).
		return new Color32(r, g, b, a);
	}
}
