/*
 * Plays a coin flip-book by shifting the material's texture offset one step every framePeriod
 * Updates. It hides the object once counter reaches frameCount * count and starts the linked coin
 * on step 4.
 */
using UnityEngine;

public class CoinController : MonoBehaviour 
{
	public Renderer renderer;

	public CoinController coin;
	
	public float frameCount = 16;
	public int count = 1;
	public float framePeriod = 4;
	
	private int counter;

	private bool animate;

	private float delta;

	private float framePeriodCurrent;
	
	private void Start ()
	{
		if(!animate)
		{
			StartAnimation();
		}

		delta = 1f / frameCount;

	}

	public void StartAnimation()
	{
		renderer.material.mainTextureOffset = new Vector2(0, 0);

		gameObject.SetActive(true);
		animate = true;
	}

	public void StopAnimation()
	{
		gameObject.SetActive(false);
		animate = false;
	}

	private void Update()
	{

		// Counts Update calls, not time: with framePeriod 4, a step happens on calls 0, 4, 8 and
		// so on.
		if(framePeriodCurrent++ % framePeriod == 0)
		{
			float x = delta * counter % frameCount;
			
			if(counter >= frameCount * count)
			{
				gameObject.SetActive(false);
			}

			renderer.material.mainTextureOffset = new Vector2(x, 0);

			if(counter == 4 && coin != null)
			{
				coin.StartAnimation();
			}

			counter++;
		}
	}
}
