/*
 * Plays random firework effects at random points inside this RectTransform for as long as it runs.
 * Start collects the child particle systems, inactive ones included, as templates. A coroutine
 * then waits, spawns one clone with a pop sound and chains a new coroutine with a delay between
 * periodMin and periodMax.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RandomParticle : MonoBehaviour {
    public float periodMin = 1;
    public float periodMax = 1;
    private RectTransform rectTransform;
    private ParticleSystem[] particlePrefabs;
    private AudioClip popClip;
    private AudioSource audioSource;

    // Use this for initialization
    void Start () {
        popClip = Resources.Load("FireWork",typeof(AudioClip)) as AudioClip;
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.volume = 1;
        rectTransform = GetComponent<RectTransform>();
        particlePrefabs = transform.GetComponentsInChildren<ParticleSystem>(true);
        // The first delay ranges from 0 rather than periodMin.
        StartCoroutine(generateParticle(Random.Range(0,periodMax)));
        
	}
    IEnumerator generateParticle(float delay){
        yield return new WaitForSeconds(delay);
        generateParticle();
        StartCoroutine(generateParticle(Random.Range(periodMin,periodMax)));
    }
    void generateParticle(){
        ParticleSystem go = Instantiate(particlePrefabs[Random.Range(0,particlePrefabs.Length)].transform,transform,false).GetComponent<ParticleSystem>();
        
        Vector2 playPosition = new Vector2(Random.Range(rectTransform.rect.min.x, rectTransform.rect.max.x), Random.Range(rectTransform.rect.min.y, rectTransform.rect.max.y));
        // The random point is in rect-local space and is converted to world before placement; each
        // clone is destroyed after two seconds.
        go.transform.position = rectTransform.TransformPoint(playPosition);
        go.gameObject.SetActive(true);
        audioSource.PlayOneShot(popClip);
        Destroy(go.gameObject,2f);
    }
	
}
