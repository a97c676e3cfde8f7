/*
 * A trap tile that shows or hides its turnOffWhenDisabled objects to match isEnabled. For objects
 * with a ParticleSystem, it toggles only the idle particles' emission. On activation it plays both
 * surge particle systems, and it leaves the tile texture unchanged.
 */
using UnityEngine;

public class LavaTrap : TrapTile 
{
	public ParticleSystem idleParticles;
	public ParticleSystem surgeParticles;
	public ParticleSystem surgeSubParticles;
	public int emitAmount = 10;

	public override void HandleArt ()
	{
		if (turnOffWhenDisabled != null)
		{
			foreach (GameObject item in turnOffWhenDisabled)
			{
                if (item.GetComponent<ParticleSystem>())
                {
                    if (idleParticles)
                    {
                        var emission = idleParticles.emission;
                        emission.enabled = isEnabled;
                    }
                }
                else item.SetActive(isEnabled);
            }
		}
	}

    public override void ShowActivation()
    {
        surgeParticles.Play();
        surgeSubParticles.Play();
    }
}
