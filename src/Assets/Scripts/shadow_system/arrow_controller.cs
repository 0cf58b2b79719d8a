/*
 * Spawns ten LED objects in two rows of five and runs a chasing light along both rows in step.
 * Start computes positions through init_positions, instantiates and rotates each LED, then selects
 * mode 1; Update accumulates frame time and calls led_anim whenever it exceeds the current mode's
 * interval. Only mode 1 animates: one lit LED per row moves one slot each step and wraps from the
 * last slot back to the first.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Runtime;

[Serializable]
public class arrow_controller : MonoBehaviour
{

	public GameObject myled;
	
	public GameObject[] leds;
	
	
	public  float[] leds_y;
	
	public  float[] leds_z;
	
	public  int led_timer;
	
	public  float led_timer2;
	
	public  int led_counter;
	
	public  int led_mode;
	
	public  float[] led_timers2;

	 void Start()
	{
		leds = new GameObject[40];
		led_timers2 = new float[5];
		int i;
		
		init_positions();
		
		
		for(i = 0;(i < 5);i = i + 1)
		{
			leds[i] = (GameObject)(GameObject.Instantiate(myled,new Vector3(leds_y[i],1.4f,leds_z[i]),Quaternion.identity));
			Vector3 rotation_y = leds[i].transform.eulerAngles;
			rotation_y.y = 180;
			leds[i].transform.eulerAngles = rotation_y;
			Vector3 rotation_x = leds[i].transform.eulerAngles;
			rotation_x.x = 270;
			leds[i].transform.eulerAngles = rotation_x;
			
			leds[(i + 5)] = (GameObject)(GameObject.Instantiate(myled,new Vector3(leds_y[(i + 5)],1.4f,leds_z[(i + 5)]),Quaternion.identity));
			rotation_y = leds[(i + 5)].transform.eulerAngles;
			rotation_y.y = 180;
			leds[(i + 5)].transform.eulerAngles = rotation_y;
			rotation_x = leds[(i + 5)].transform.eulerAngles;
			rotation_x.x = 270;
			leds[(i + 5)].transform.eulerAngles = rotation_x;
		}
		led_timer = 0;
		led_timer2 = 0;
		led_mode = 1;
		led_counter = 0;
		// Index 0 stays 0; with led_mode 1 each step lasts 0.1 seconds.
		led_timers2[1] = 0.1f;
		led_timers2[2] = 0.1f;
		led_timers2[3] = 0.05f;
		led_timers2[4] = 0.05f;
	}

	 void Update()
	{
		led_timer2 = (led_timer2 + (1 * Time.deltaTime));
		// The timer resets to 0, so any overshoot past the interval is dropped.
		if((led_timer2 > led_timers2[led_mode]))
		{
			led_timer2 = 0;
			led_anim(led_mode);
		}
	}
	
	public virtual void init_positions()
	{
		int i;
		
		leds_y = new float[10];
		leds_z = new float[10];
		for(i = 0;(i < 5);i = i + 1)
		{
			// Used as x coordinates: row one gets 1.6, 0.9, 0.2, -0.5, -1.2 at z 2.4, and row two
			// mirrors it at z -2.4.
			leds_y[i] = (1.6f - (i * 0.7f));
			leds_z[i] = 2.4f;
			leds_y[(i + 5)] = (1.6f - (i * 0.7f));
			leds_z[(i + 5)] = (- 2.4f);
		}
	}
	
	public virtual void led_anim(int mode)
	{
		if((mode == 1))
		{
			// On wrap, slot 0 lights and slot 4, lit on the previous step, goes dark; slots 5 and
			// 9 do the same.
			if((led_timer == 0))
			{
				((led)(leds[led_timer].GetComponent(typeof(led)))).on();
				((led)(leds[4].GetComponent(typeof(led)))).off();
				((led)(leds[(led_timer + 5)].GetComponent(typeof(led)))).on();
				((led)(leds[9].GetComponent(typeof(led)))).off();
			}
			else
			{
				((led)(leds[(led_timer - 1)].GetComponent(typeof(led)))).off();
				((led)(leds[led_timer].GetComponent(typeof(led)))).on();
				((led)(leds[(led_timer + 4)].GetComponent(typeof(led)))).off();
				((led)(leds[(led_timer + 5)].GetComponent(typeof(led)))).on();
			}
			if((led_timer == 4))
			{
				led_timer = 0;
			}
			else
			{
				led_timer++;
			}
		}
	}
}
