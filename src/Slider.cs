/*
 * Maps the x position of a draggable button along a bar to a setting value and back. Start
 * measures the bar's left and right edges, then places the button from the value saved in
 * PlayerPrefs. While the dragging flag is set (by SliderButton on touch down), Update keeps the
 * button inside the bar and, in fx mode, snaps it to either end. On release SetNewValue turns the
 * position into a value within range, saves it, applies it according to the slider mode, and
 * clears the flag.
 */
using UnityEngine;

public class Slider : MonoBehaviour
{
	public GameObject sliderBar;
	public GameObject sliderButton;
	public SliderMode sliderMode = SliderMode.music;
	public Vector2 range = new Vector2(0.0f, 1.0f);
	public TextMesh valueText;
	[System.NonSerialized]
	public bool dragging = false;
	float xMin, xMax;


	void Start()
	{
		// The edges are world-space x positions: the bar's centre plus or minus half its renderer
		// width. For example, a bar centred at x = 2 and 4 units wide gives xMin 0 and xMax 4.
		xMin = sliderBar.transform.position.x - sliderBar.GetComponent<Renderer>().bounds.size.x/2;
		xMax = sliderBar.transform.position.x + sliderBar.GetComponent<Renderer>().bounds.size.x/2;

		// This placement reads xMin and xMax, so it has to run after they are computed.
		UpdateSlider();
	}

	void Update()
	{
		//check and correct the position of the slider button
		if(dragging)
		{
			if(sliderButton.transform.position.x < xMin)
			{
				sliderButton.transform.position = new Vector3(xMin, sliderButton.transform.position.y, sliderButton.transform.position.z);
			}
			else if(sliderButton.transform.position.x > xMax)	
			{
				sliderButton.transform.position = new Vector3(xMax, sliderButton.transform.position.y, sliderButton.transform.position.z);
			}
			// In fx mode the slider is a two-state toggle: the button jumps to whichever end is
			// nearer, and a button exactly on the middle goes to xMin.
			if(sliderMode == SliderMode.fx)
			{
				float middlePoint = (xMin + xMax) / 2;

				if(sliderButton.transform.position.x > middlePoint)
				{
					sliderButton.transform.position = new Vector3(xMax, sliderButton.transform.position.y, sliderButton.transform.position.z);
				}
				else
				{
					sliderButton.transform.position = new Vector3(xMin, sliderButton.transform.position.y, sliderButton.transform.position.z);
				}
			}
		}
	}

	//calculate the new value with the new position and save it
	public void SetNewValue()
	{
		// This gives the button's fraction along the bar. With xMin 0, xMax 4 and the button at 1,
		// the fraction is 0.25, and the default range of 0 to 1 keeps it at 0.25.
		float total = xMax - xMin;
        float newValue = (sliderButton.transform.position.x - xMin) / total;
			
		//fit the new value into the range
        newValue = range.x + (range.y - range.x) * newValue;

        //update corresponding value, for faster switching that musicOn and soundOn
        //i create this new variables
        if(sliderMode == SliderMode.music)
		{
			PlayerPrefs.SetFloat("musicValue", newValue);
			SoundManager.instance.SetMusicVolume(newValue);
		}
		else if(sliderMode == SliderMode.sound)
		{
			
			PlayerPrefs.SetFloat("soundValue", newValue);
			SoundManager.instance.SetSoundVolume(newValue);

			if(EngineSoundController.instance != null)
				EngineSoundController.instance.SetVolume(newValue);
		}
		else if(sliderMode == SliderMode.graphics)
		{
			// The graphics value is split into thirds and the button snaps to left, middle or
			// right. Quality levels 0, 2 and 4 are applied, but the saved pref is 0, 1 or 2, which
			// is what UpdateSlider reads back.
			if(newValue <= 0.33f)
			{
				sliderButton.transform.position = new Vector3(xMin, sliderButton.transform.position.y, sliderButton.transform.position.z);
                QualitySettings.SetQualityLevel(0, false);
				PlayerPrefs.SetInt("graphics", 0);
			}
			else if(newValue <= 0.66f)
			{
				sliderButton.transform.position = new Vector3((xMin + xMax) / 2, sliderButton.transform.position.y, sliderButton.transform.position.z);
                QualitySettings.SetQualityLevel(2, false);
				PlayerPrefs.SetInt("graphics", 1);
			}
			else
			{
				sliderButton.transform.position = new Vector3(xMax, sliderButton.transform.position.y, sliderButton.transform.position.z);
                QualitySettings.SetQualityLevel(4, false);
				PlayerPrefs.SetInt("graphics", 2);
			}
		}
		else if(sliderMode == SliderMode.traffic)
		{
			PlayerPrefs.SetFloat("traffic", newValue);
			// The "P0" format writes the value as a whole percentage, so 0.5 shows as about 50 %.
			valueText.text = newValue.ToString("P0");
		}
		else if(sliderMode == SliderMode.fx)
		{
			// The value is rounded to 0 or 1 so it can be stored as an integer on/off flag.
			newValue = Mathf.RoundToInt(newValue);

			PlayerPrefs.SetInt("fxEnabled", (int)newValue);

			if(valueText)
			{
				valueText.text = newValue.ToString("P0");
			}
			
			if(WeatherController.I)
			{
				// Weather effects are refreshed only when a WeatherController exists and the
				// active scene isn't MainMenu.
				if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "MainMenu")
					WeatherController.I.UpdateFxSettings();
			}


        }
        // Clearing the flag stops Update from clamping the button once the touch is released.
        dragging = false;
	}

	void UpdateSlider()
	{
		// Placement starts at the left edge. Music, sound and traffic add their saved fraction of
		// the bar width, and a missing key defaults to 0.5, the middle. The saved value is read as
		// a plain fraction, so positions round-trip when range is 0 to 1.
		float xNewValue = xMin;
		
		//update corresponding value, for faster switching that musicOn and soundOn
		if(sliderMode == SliderMode.music)
		{
			xNewValue += (xMax - xMin) * PlayerPrefs.GetFloat("musicValue", 0.5f);
		}
		else if(sliderMode == SliderMode.sound)
		{
			xNewValue += (xMax - xMin) * PlayerPrefs.GetFloat("soundValue", 0.5f);
		}
		else if(sliderMode == SliderMode.graphics)
		{
			// Saved graphics values 0, 1 and 2 map to left, middle and right; any other value
			// leaves the button at xMin.
			switch (PlayerPrefs.GetInt("graphics", 0))
			{
			case 0:
				xNewValue = xMin;
				break;
			case 1:
				xNewValue = (xMin + xMax) / 2;
				break;
			case 2:
				xNewValue = xMax;
				break;
			}
		}
		else if(sliderMode == SliderMode.traffic)
		{
			xNewValue += (xMax - xMin) * PlayerPrefs.GetFloat("traffic", 0.5f);
		}
        else if(sliderMode == SliderMode.fx)
		{
			// The fx flag defaults to 1, so with nothing saved the button starts at the right end.
			switch (PlayerPrefs.GetInt("fxEnabled", 1))
			{  
			    case 0:
				    xNewValue = xMin;
				   break;
			    case 1:
				   xNewValue = xMax;
				break;
			}
		}

		Vector3 pos = sliderButton.transform.position;
		pos.x = xNewValue;
		sliderButton.transform.position = pos;
	}

	public enum SliderMode
    {music, sound, graphics, traffic, fx};
}
