/*
 * Saves and restores the HingeJoint2D settings of a hierarchy as text, with one JsonUtility object
 * per line. toJson wraps every child that has a HingeJoint2D in a StickmanJoint and writes each
 * one on its own line. fromJson parses the lines back, and applyJoints copies each record onto the
 * child whose name matches it case-insensitively. Infinite values, and float.MaxValue, are stored
 * as positive infinity and turned back into float.MaxValue when applied.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.Text;

public static class JointUtility
{
	public static string toJson(GameObject parent)
	{
		return toJson(getAllJoint(UniGOFunc.getAllChildren(parent)));
	}
	
	public static void fromJson(GameObject parent, string json)
	{
		applyJoints(parent, fromJson(json));
	}
	
	public static StickmanJoint[] fromJson(string json)
	{
		var jsonArray = json.Split('\n');
		var jointArr = new List<StickmanJoint>();
		foreach(var item in jsonArray)
		{
			// Blank lines, such as the empty piece after the final "\n", are skipped.
			if(item.Trim().Length == 0)
			{
				continue;
			}
			var joint = JsonUtility.FromJson(item, typeof(StickmanJoint)) as StickmanJoint;
			if(joint != null)
			{
				jointArr.Add(joint);
			}
		}
		return jointArr.ToArray();
	}

	public static void applyJoints(GameObject parent, StickmanJoint[] jointData)
	{
		var all = UniGOFunc.getAllChildren(parent);
		foreach(var item in all)
		{
			var joint = item.GetComponent<HingeJoint2D>();
			if(joint == null)
			{
				continue;
			}
			// With duplicate names the first record wins; joints without a record keep their
			// current settings.
			var data = getJointByName(item.name, jointData);
			if(data == null)
			{
				continue;
			}
			data.applyToJoint(joint);
		}
	}
	
	static StickmanJoint getJointByName(string name, StickmanJoint[] array)
	{
		foreach(var joint in array)
		{
			if(joint.name.ToLower().Equals(name.ToLower()))
			{
				return joint;
			}
		}
		return null;
	}

	/// <summary>
	/// zeroPoint names a child whose z rotation is added to the stored limits.
	/// </summary>
	public static StickmanJoint[] getAllJoint(GameObject[] all, string zeroPoint = null)
	{
		var listAll = new List<StickmanJoint>();
		foreach(var item in all)
		{
			var joint = item.GetComponent<HingeJoint2D>();
			if(joint == null)
			{
				continue;
			}
			listAll.Add(new StickmanJoint(joint, zeroPoint));
		}
		return listAll.ToArray();		
	}
	
	static string toJson(StickmanJoint[] joints)
	{
		var sb = new System.Text.StringBuilder();
		for(int i = 0; i < joints.Length; i++)
		{
			sb.Append(JsonUtility.ToJson(joints[i]) + "\n");
		}
		return sb.ToString();
	}

	
	public class StickmanJoint
	{
		public string name;
		
		public bool useMotor;
		public bool useLimits;
		
		public float mSpeed;
		public float mTorque;
		
		public float lMin;
		public float lMax;
		
		public float bForce;
		public float bTosque;
		
		public StickmanJoint(string name, bool useMotor, float mSpeed, float mTorque,
		bool useLimits, float lMin, float lMax, float bForce, float bTorque)
		{
			this.name = name;
			this.useMotor = useMotor;
			this.useLimits = useLimits;
			this.mSpeed = mSpeed;
			this.mTorque = mTorque;
			this.lMin = lMin;
			this.lMax = lMax;
			this.bForce = bForce;
			this.bTosque = bTorque;
		}
		
		public StickmanJoint(HingeJoint2D joint, string zeroPointForArcher = null)
		{
			this.name = joint.transform.name;
			
			this.useMotor = joint.useMotor;
			this.useLimits = joint.useLimits;
			
			this.mSpeed = inInfinity(joint.motor.motorSpeed);
			this.mTorque = inInfinity(joint.motor.maxMotorTorque);
			
			this.lMin = inInfinity(joint.limits.min);
			this.lMax = inInfinity(joint.limits.max);
			
			this.bForce = inInfinity(joint.breakForce);
			this.bTosque = inInfinity(joint.breakTorque);
			
			
			if(zeroPointForArcher != null)
			{
				Transform child = joint.transform.Find(zeroPointForArcher);
				if(child != null)
				{
					// Uses the sign of the quaternion's z to choose eulerAngles.z or that value
					// minus 360; for example, 350 with a negative z gives -10, which lowers both
					// limits by 10.
					var offset = getZAngle(child.localRotation.z, child.localRotation.eulerAngles.z);
					this.lMin += offset;
					this.lMax += offset;					
				}
			}
		}
		private float getZAngle(float value, float maybeZValue)
		{
			
			if(value >= 0)
			{
				return maybeZValue;
			}
			return maybeZValue - 360;
		}
		
		float inInfinity(float value)
		{
			// float.MaxValue is treated like infinity, so both forms are stored the same way.
			if(float.IsInfinity(value) || value == float.MaxValue)
			{
				return float.PositiveInfinity;				
			}
			return value;
		}
		
		float outInfinity(float value)
		{
			if(float.IsInfinity(value))
			{
				return float.MaxValue;
			}
			return value;
		}
		
		/// <summary>
		/// limits and motor are read into copies, edited, then assigned back whole; editing the
		/// copies alone would leave the joint unchanged.
		/// </summary>
		public void applyToJoint(HingeJoint2D joint, bool applyLimit = true, bool applyMotor = true, bool applyBreak = true)
		{
			if(applyLimit)
			{
				var newLimits = joint.limits;
				newLimits.min = outInfinity(lMin);
				newLimits.max = outInfinity(lMax);
				joint.limits = newLimits;
				joint.useLimits = useLimits;
			}
			if(applyMotor)
			{
				var newMotor = joint.motor;
				newMotor.motorSpeed = outInfinity(mSpeed);
				newMotor.maxMotorTorque = outInfinity(mTorque);
				joint.motor = newMotor;
				joint.useMotor = useMotor;
			}
			if(applyBreak)
			{
				joint.breakForce = outInfinity(bForce);
				joint.breakTorque = outInfinity(bTosque);
			}
		}
	}
}
