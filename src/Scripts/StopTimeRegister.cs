using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Time stands still while at least one StopTimeRegister is enabled;
/// the time scale from before comes back when the last one goes
/// </summary>
public class StopTimeRegister : MonoBehaviour
{
	static List<StopTimeRegister> registers = new List<StopTimeRegister>();
	static float previousTimeScale = 1f;

	void OnEnable()
	{
		registers.RemoveAll(register => register == null);
		// Only the first register saves the scale; a later one would save 0.
		if (registers.Count == 0) previousTimeScale = Time.timeScale;
		if (!registers.Contains(this)) registers.Add(this);
		Time.timeScale = 0;
	}

	void OnDisable()
	{
		unregister();
	}

	void OnDestroy()
	{
		unregister();
	}

	void unregister()
	{
		// Remove is false for the OnDestroy that follows OnDisable, so the scale comes back only
		// once.
		if (registers.Remove(this) && registers.Count == 0) Time.timeScale = previousTimeScale;
	}
}
