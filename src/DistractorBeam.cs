/*
 * On Start, hands its AudioSource to GameManager's static distractorBeam field.
 */
using UnityEngine;

public class DistractorBeam : MonoBehaviour
{
	public AudioSource distratorBeamAudio;

	void Start()
	{
		GameManager.distractorBeam = distratorBeamAudio;
	}
}
