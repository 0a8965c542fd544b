/*
 * Plays sound effects by name, using a map that Awake builds from each AudioSource's object name
 * to its index in the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundFXScript : MonoBehaviour {
	
	public List<AudioSource> audioSources;

	private Dictionary<string,int> audioSourceIdx = new Dictionary<string,int>();

	void Awake()
	{
		for(int r = 0; r < audioSources.Count; r ++)
		{
			audioSourceIdx.Add(audioSources[r].name,r);
		}
	}
	
	public void playSound(string clip)
	{
		if(GameManager.soundIsOn)
			audioSources[audioSourceIdx[clip]].Play();
	}
}
