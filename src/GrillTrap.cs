/*
 * A trap tile whose art follows isEnabled. A listed object that has a ParticleSystem switches the
 * idle particles' emission instead of being deactivated, while other listed objects are shown or
 * hidden. The renderer gets the enabled or disabled texture. Activation emits a burst of
 * emitAmount surge particles.
 */
using UnityEngine;

public class GrillTrap : TrapTile 
{
	public ParticleSystem idleParticles;
	public ParticleSystem surgeParticles;
	public int emitAmount = 10;

	public override void HandleArt ()
	{
		if (turnOffWhenDisabled != null)
		{
			foreach (GameObject item in turnOffWhenDisabled)
			{
                if(item.GetComponent<ParticleSystem>())
                {
                    if (idleParticles)
                    {
                        var emission = idleParticles.emission;
                        emission.enabled = isEnabled;
                    }
                } else item.SetActive(isEnabled);
			}
		}
		
		if (trapTileRenderer && trapTileEnabled && trapTileDisabled)
		{
            // The texture is written under both "_MainTexture" and "MainTexture", so whichever of
            // the two names the shader uses receives it.
            trapTileRenderer.material.SetTexture("_MainTexture", (isEnabled) ? trapTileEnabled : trapTileDisabled);
            trapTileRenderer.material.SetTexture("MainTexture", (isEnabled) ? trapTileEnabled : trapTileDisabled);
        }
	}
	
	public override void ShowActivation ()
	{
        surgeParticles.Emit(emitAmount);
	}
}
