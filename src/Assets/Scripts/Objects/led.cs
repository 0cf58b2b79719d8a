/*
 * Shows an on or off state by swapping the renderer's material between two assigned materials, and
 * keeps that state in a flag.
 */
using UnityEngine;

[System.Serializable]
public class led : MonoBehaviour
{


	public Material mat_aus;
	public Material mat_an;
	public bool an;

	// Use this for initialization
	public virtual void Start()
	{
		an = false;
	}

	// Update is called once per frame
	public virtual void Update()
	{

	}


	public virtual void on()
	{
		gameObject.GetComponent<Renderer>().material = mat_an;
		an = true;
	}

	public virtual void off()
	{
		gameObject.GetComponent<Renderer>().material = mat_aus;
		an = false;
	}

	public virtual void switch_me()
	{
		// The direction is chosen from the flag, not from the material, so the flag has to match
		// what on and off last set.
		if (an)
		{
			gameObject.GetComponent<Renderer>().material = mat_aus;
			an = false;
		}
		else
		{
			gameObject.GetComponent<Renderer>().material = mat_an;
			an = true;
		}
	}

	public virtual void Main()
	{

	}


}
