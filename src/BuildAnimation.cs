/*
 * Plays a sprite sequence on an Image at random intervals. It waits a random idle time between the
 * min and max, steps through every sprite at a fixed frame time, then returns to idle with the
 * first sprite shown. Setting CurrentAnimationState resets the frame and loads the timer, and
 * Update counts that timer down in both states.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BuildAnimation : MonoBehaviour
{
	// Constants.
	protected enum AnimationState
	{
		Idle,
		Play
	}

	// Variables and components.
	private AnimationState		currentAnimationState;

	//--------------

    [SerializeField]
    private List<Sprite>		animationSprites;
    [SerializeField]
    private Image				imageToAnim;

	protected float				idleTime;
	private int					currentFrame;

    [SerializeField]
    private float				idleMinTimeInSeconds = 1;
    [SerializeField]
    private float				idleMaxTimeInSeconds = 2;
    [SerializeField]
    private float				frameTimeInSeconds = 0.1f;

    //*****************************

	// Properties.
	protected AnimationState CurrentAnimationState
	{
		set{
			currentAnimationState = value; 

			switch (currentAnimationState)
			{
		  		case AnimationState.Idle:
				{
		   			// With the default values this is a float between 1 and 2 seconds.
		   			idleTime = Random.Range(idleMinTimeInSeconds, idleMaxTimeInSeconds);	// Randomize time durability.

					SetFirstFrame();
					break;
	    		}
	  			case AnimationState.Play:
				{
					// The first sprite is already showing on entering Play, so this timer only
					// delays the switch to frame 1.
					idleTime = frameTimeInSeconds;

					SetFirstFrame();
					break;
				}
			}
		}
	}

    //*****************************

	private void Awake() 
	{
		// Set property.
		CurrentAnimationState = AnimationState.Idle;
	}

    //*****************************

    public void Update()
	{
		switch (currentAnimationState)
		{
	  		case AnimationState.Idle:
			{
		  		idleTime -= Time.deltaTime;

		  		if (idleTime <= 0f)
					CurrentAnimationState = AnimationState.Play;

		  		break;
		  	}
	  		case AnimationState.Play:
			{
				idleTime -= Time.deltaTime;

				if (idleTime <= 0f) 
				{
					currentFrame++;

					if (animationSprites != null)
					{
						// Stepping past the last sprite returns the animation to Idle. With 4
						// sprites at 0.1 s it shows frames 1 to 3 and goes idle after about 0.4 s.
						if (currentFrame >= animationSprites.Count)
							CurrentAnimationState = AnimationState.Idle;
						else
						{
							idleTime = frameTimeInSeconds;
							SetNewAnimationFrame(currentFrame);
						}
					}
				}

				break;
			}
		}
    }

    private void SetFirstFrame()
    {
        currentFrame = 0;

        if(imageToAnim && animationSprites!= null && animationSprites.Count > 0)
        {
			imageToAnim.sprite = animationSprites[0];
        }
    }

	protected void SetNewAnimationFrame(int frameIndex)
    {
		if(imageToAnim && animationSprites!= null && frameIndex < animationSprites.Count)
        {
			imageToAnim.sprite = animationSprites[frameIndex];
        }
    }
}
