/*
 * Lights one GameObject of a group at a time, in sequence, with each light lasting blinkingTime
 * seconds before the cycle wraps back to the first. A group with a single light toggles on and off
 * instead. The component enables itself on Awake only if enabledByDefault is set. addLights swaps
 * in a new group and refreshes the cached count.
 */
using UnityEngine;

public class LightsHandler : MonoBehaviour {
	public bool enabledByDefault;
	public float blinkingTime = 0.2f;
	public GameObject[] lights;
    float timer;
    int _lightsCount;

	void Awake () {
        this.enabled = enabledByDefault;
        _lightsCount = lights != null ? lights.Length : 0;
	}

    public void addLights(GameObject[] _lights)
    {
        lights = _lights;
        _lightsCount = lights != null ? lights.Length : 0;
    }
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
		// Starts at 1 because index 0 is lit when the timer wraps below. Example with three lights
		// and 0.2 s: light 1 shows from 0.2 to 0.4, light 2 from 0.4 to 0.6, and at 0.6 the timer
		// resets and light 0 shows.
		for(int i=1; i<_lightsCount; i++)
		{
			if(timer >= blinkingTime *i && timer < blinkingTime* (i+1))
			{
				setLights(i, true);
				break;
			}
		}
		if(timer >= blinkingTime *_lightsCount)
		{
			timer = 0;
			setLights(0, true);
		}
	}
	
	void setLights(int idx, bool onOff)
	{
		if(lights != null)
        {
            // With one light the loop above never runs, so each wrap flips its active state. This
            // makes it blink with a period of twice blinkingTime.
            if (lights.Length == 1)
            {
                if (onOff == true)
                {
                    lights[0].SetActive(!lights[0].activeSelf);
                }
                else
                {
                    lights[0].SetActive(onOff);
                }
                return ;
            }
				
			
			// Sets the chosen index to onOff and every other light to the opposite state.
			for(int i=0; i<lights.Length; i++)
			{
				if(idx == i) {
					lights[i].SetActive(onOff);
				}
				else {
					lights[i].SetActive(!onOff);
				}
			}
		}
	}

    public void setAllLightsDown()
    {
        if (lights != null)
		{
			for(int i=0; i<lights.Length; i++)
			{
				lights[i].SetActive(false);
			}
		}
    }
	
}
