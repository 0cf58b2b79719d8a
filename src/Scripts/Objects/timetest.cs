using UnityEngine;
using System;

[System.Serializable]
public class timetest : MonoBehaviour
{
	public DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

	public int delta;

	// Use this for initialization
	public virtual void Start()
	{

	}

	// Update is called once per frame
	public virtual void Update()
	{
		// Whole seconds since the Unix epoch in UTC; the int cast drops the fraction.
		delta = (int)(DateTime.UtcNow - epochStart).TotalSeconds;
		Debug.Log(delta.ToString());
	}

	public virtual void Main()
	{

	}


}
