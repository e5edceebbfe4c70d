/*
 * Tracks a character's health and scales the child bar "Top" horizontally to the current fraction.
 * It can also loop a warning clip as health drops. addHealth clamps each change to
 * 0..maximumHealth, refreshes the bar and sound, and fires onDie once on reaching zero.
 */
using UnityEngine;
using UnityEngine.Events;

public class HealthController : MonoBehaviour
{
	public float maximumHealth;
	[System.NonSerialized]
	public float currentHealth;
	
	RectTransform healthBar;
	AudioSource sound;
	
	public bool lowHealthAlert = false;
	AudioClip low50;
	AudioClip low25;
	
	public UnityEvent onDie = new UnityEvent();

	void Awake()
	{
		sound = gameObject.AddComponent<AudioSource>();
		sound.loop = true;
		sound.volume = 1;
		low50 = Resources.Load<AudioClip>("tim dap 50");
		low25 = Resources.Load<AudioClip>("tim dap 25");
		// Starts at the maximum set in the inspector.
		currentHealth = maximumHealth;
		healthBar = transform.Find("Top").GetComponent<RectTransform>();
		updateUI();
	}

	public void addHealth(float amount)
	{
		// After death, onDie is null and health is 0, so later damage or healing is ignored.
		if(onDie == null || currentHealth <= 0)
		{
			return;
		}
		
		currentHealth += amount;
		currentHealth = Mathf.Clamp(currentHealth, 0, maximumHealth);
		
		updateUI();
		UpdateHealthSound();
		
		if(currentHealth <= 0)
		{
			onDie.Invoke();
			// Clearing onDie stops the event from firing a second time.
			onDie = null;
		}
	}

	public void updateUI()
	{
		healthBar.localScale = new Vector2(currentHealth / maximumHealth, 1);
	}

	/// <summary>
	/// Below 25% of maximum the low25 clip plays, below 55% low50 plays, for example 40 of 100
	/// gives low50. A clip restarts only when the band changes, and at zero or above 55% the sound
	/// stops.
	/// </summary>
	public void UpdateHealthSound()
	{
		if(!lowHealthAlert)
		{
			return;
		}
		
		
		if(currentHealth <= 0)
		{
			if(sound.clip != null)
			{
				sound.Stop();
				sound.clip = null;
			}
		}
		else if(currentHealth / maximumHealth < 0.25f)
		{
			if(sound.clip != low25)
			{
				sound.Stop();
				sound.time = 0;
				sound.clip = low25;
				sound.Play();
			}
		}
		else if(currentHealth / maximumHealth < 0.55f)
		{
			if(sound.clip != low50)
			{
				sound.Stop();
				sound.time = 0;
				sound.clip = low50;
				sound.Play();
			}
		}
		else
		{
			if(sound.clip != null)
			{
				sound.Stop();
				sound.clip = null;
			}
		}
	}
}
