/*
 * Animates a UI Text from its current integer to a new target over a set time. newValueTo waits an
 * optional real-time delay and then resets the counters. Update steps the value each frame and
 * writes the exact target when time runs out. Unscaled time is used, so the count also advances
 * while Time.timeScale is zero, and the text is redrawn at most once every 0.025 s.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TextValueCountTo : MonoBehaviour {
    Text text;
    float showTimeChanged, textAmount, countDuration, countedTime;
    int finalValue;
    float delay = 0.025f;

    void Start()
    {
        text = GetComponent<Text>();
    }

    void Update()
    {
        if(countedTime < countDuration)
        {
            countedTime += Time.unscaledDeltaTime;
            if(countedTime >= countDuration)
            {
                textAmount = finalValue;
                text.text = finalValue.ToString();
            }
            else
            {
                // Moves by the share of the remaining distance that this frame takes of the
                // remaining time, giving a linear approach. For example, at 100 with target 200,
                // 0.5 s left and a 0.05 s frame, it gains 10 and reaches 110.
                float range = finalValue - textAmount;
                float time = countDuration - countedTime;
                textAmount += range * (Time.unscaledDeltaTime / time);

                showTimeChanged += Time.unscaledDeltaTime;
                
                if(showTimeChanged > delay){
                    showTimeChanged -= delay;
                    text.text = ((int)textAmount).ToString();
                }
            }
        }
    }

    public void newValueTo(int newValue, float time = 0.65f, float delay = 0)
    {
        StartCoroutine(_newValueTo(newValue, time, delay));
    }

    public IEnumerator _newValueTo(int newValue, float time = 0.65f, float delay = 0)
    {
        // Counters are reset only after the delay, so the previous animation keeps running until
        // then.
        yield return new WaitForSecondsRealtime(delay);
        countDuration = time;
        countedTime = 0;
        finalValue = newValue;
        showTimeChanged = 0;
        // The Text must already hold an integer string and must have been fetched in Start;
        // otherwise int.Parse or the text access throws.
        textAmount = int.Parse(text.text);
    }
    
}
