/*
 * Builds a rectangular ring of LED objects and animates it in modes chosen by led_mode. Start
 * computes the positions, spawns the LEDs and sets a step interval for each mode. Update then
 * calls led_anim once per interval of the current mode. Mode 1 chases one light around indices 0
 * to 35, and after two laps it hands over to mode 2. Mode 2 toggles every LED 30 times and then
 * returns to mode 1. spin_mode and win_mode switch to mode 3 or 4, or back to mode 1.
 */
using UnityEngine;

[System.Serializable]
public class led_controller : MonoBehaviour
{

	public GameObject myled;

	public GameObject[] leds;
	public float[] leds_y;
	public float[] leds_z;

	public int led_timer;
	public float led_timer2;
	public int led_counter;

	public int led_mode;
	/// <summary>
	/// Seconds between animation steps, indexed by led_mode.
	/// </summary>
	public float[] led_timers2;

	// Use this for initialization
	public virtual void Start()
	{
		leds = new GameObject[40];
		led_timers2 = new float[5];

		var i = 0;
		// Positions must exist before the spawn loop reads leds_y and leds_z.
		init_positions();
		for (i = 0; i < 40; i++)
		{
			leds[i] = (GameObject)Instantiate(myled, new Vector3(2, leds_y[i], leds_z[i]), Quaternion.identity);
			// Adding 270 minus the current yaw sets the yaw to exactly 270, whatever the prefab's
			// rotation.
			leds[i].transform.eulerAngles = leds[i].transform.eulerAngles + new Vector3(0, 270 - leds[i].transform.eulerAngles.y, 0);
		}

		led_timer = 0;
		led_timer2 = 0;
		led_mode = 1;
		led_counter = 0;

		led_timers2[1] = 0.05f;
		led_timers2[2] = 0.1f;
		led_timers2[3] = 0.05f;
		led_timers2[4] = 0.05f;

	}

	// Update is called once per frame
	public virtual void Update()
	{
		led_timer2 += 1 * Time.deltaTime;
		if (led_timer2 > led_timers2[led_mode])
		{
			// The timer is reset rather than reduced, so any overshoot is dropped and at most one
			// step runs per frame.
			led_timer2 = 0;
			led_anim(led_mode);
		}

	}

	public virtual void init_positions()
	{
		var i = 0;
		leds_y = new float[40];
		leds_z = new float[40];


		//rechte seite
		for (i = 0; i < 7; i++)
		{
			// Right edge: indices 0 to 6 climb from y 2.95 to 4.95 in thirds, at z 2.
			leds_y[i] = (2.95f + i / 3f);
			leds_z[i] = (2);
		}

		//obere seite
		for (i = 7; i < 19; i++)
		{
			leds_y[i] = (4.95f);
			// Top edge: indices 7 to 18 sit at y 4.95, with z going from 5/3 down to -2 (at i 18,
			// 2 - 4 = -2).
			leds_z[i] = 2 - ((i - 6) / 3f);
		}

		//linke seite (ohne rand)	
		for (i = 1; i < 7; i++)
		{
			// Left edge: indices 19 to 24 descend from about 4.62 to 2.95, because the top corner
			// is index 18.
			leds_y[i + 18] = (4.95f - i / 3f);
			leds_z[i + 18] = (-2);
		}

		//untere seite (ohne rand)	
		for (i = 1; i < 12; i++)
		{
			// Bottom edge: indices 25 to 35 run z from -5/3 to 5/3, because the corners are
			// indices 24 and 0.
			leds_y[i + 24] = (2.95f);
			leds_z[i + 24] = (-2 + i / 3f);
		}

	}

	public virtual void led_anim(int mode)
	{

		var i = 0;
		//RÄNDER
		if (mode == 1)
		{
			// At index 0 the previously lit LED is 35, so the chase wraps around the ring.
			if (led_timer == 0)
			{
				((led)leds[led_timer].GetComponent(typeof(led))).on();
				((led)leds[35].GetComponent(typeof(led))).off();
			}
			else
			{
				((led)leds[led_timer - 1].GetComponent(typeof(led))).off();
				((led)leds[led_timer].GetComponent(typeof(led))).on();
			}
			if (led_timer == 35)
			{
				led_timer = 0;

				led_counter++;
				if (led_counter >= 2)
				{
					led_counter = 0;

					led_mode = 2;
					((led)leds[35].GetComponent(typeof(led))).off();
				}
			}
			else
			{
				led_timer++;
			}
		}

		//ALLE FLACKERN
		else if (mode == 2)
		{
			// Mode 1 leaves every LED off, so toggling all of them makes the ring blink in unison.
			for (i = 0; i < 36; i++)
			{
				((led)leds[i].GetComponent(typeof(led))).switch_me();
			}
			led_counter++;
			// After 30 toggles at 0.1 seconds each, every LED is forced off before the chase
			// restarts.
			if (led_counter >= 30)
			{
				led_counter = 0;
				led_mode = 1;
				for (i = 0; i < 36; i++)
				{
					((led)leds[i].GetComponent(typeof(led))).off();
				}
			}
		}
		//SPIN MODE
		else if (mode == 3)
		{
			// The first step lights every other LED, and later steps invert all of them, so the
			// lit half alternates.
			if (led_counter == 0)
			{
				for (i = 0; i < 18; i++)
				{
					((led)leds[i * 2].GetComponent(typeof(led))).on();
				}
			}
			else
			{
				for (i = 0; i < 36; i++)
				{
					((led)leds[i].GetComponent(typeof(led))).switch_me();
				}
			}

			led_counter++;
		}
		//4 ECKEN
		else if (mode == 4)
		{
			// Four lights spaced 9 apart chase together; at step 0, the lights from step 8
			// (indices 8, 17, 26 and 35) are cleared.
			if (led_timer == 0)
			{
				((led)leds[led_timer].GetComponent(typeof(led))).on();
				((led)leds[led_timer + 9].GetComponent(typeof(led))).on();
				((led)leds[led_timer + 18].GetComponent(typeof(led))).on();
				((led)leds[led_timer + 27].GetComponent(typeof(led))).on();
				((led)leds[8].GetComponent(typeof(led))).off();
				((led)leds[17].GetComponent(typeof(led))).off();
				((led)leds[26].GetComponent(typeof(led))).off();
				((led)leds[35].GetComponent(typeof(led))).off();
			}
			else
			{
				((led)leds[led_timer - 1].GetComponent(typeof(led))).off();
				((led)leds[led_timer + 8].GetComponent(typeof(led))).off();
				((led)leds[led_timer + 17].GetComponent(typeof(led))).off();
				((led)leds[led_timer + 26].GetComponent(typeof(led))).off();
				((led)leds[led_timer].GetComponent(typeof(led))).on();
				((led)leds[led_timer + 9].GetComponent(typeof(led))).on();
				((led)leds[led_timer + 18].GetComponent(typeof(led))).on();
				((led)leds[led_timer + 27].GetComponent(typeof(led))).on();
			}
			if (led_timer == 8)
			{
				led_timer = 0;
			}
			else
			{
				led_timer++;
			}
		}
	}


	public virtual void spin_mode(bool b)
	{
		if (b)
		{
			led_mode = 3;
			led_counter = 0;
		}
		else
		{
			led_mode = 1;
			led_counter = 0;

		}
		var i = 0;
		for (i = 0; i < 36; i++)
		{
			((led)leds[i].GetComponent(typeof(led))).off();
		}
	}

	public virtual void win_mode(bool b)
	{
		var i = 0;
		led_timer = 0;
		for (i = 0; i < 36; i++)
		{
			((led)leds[i].GetComponent(typeof(led))).off();
		}
		if (b)
		{
			led_mode = 4;
			led_counter = 0;
		}
		else
		{
			led_mode = 1;
			led_counter = 0;
		}
	}

	public virtual void Main()
	{

	}

}
