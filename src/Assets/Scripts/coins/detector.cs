/*
 * Reports each object entering this trigger to the dozer on "main", with code 1 or 2 chosen by
 * this object's name.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Runtime;

[Serializable]
public class detector : MonoBehaviour
{

	 void Start()
	{
	}

	 void Update()
	{
	}
	
	public virtual void OnTriggerEnter(Collider col)
	{
		if(this.gameObject.name == "win_detect")
		{
			// Entering objects must carry a coin, whose typ is passed along.
			GameObject.Find("main").GetComponent<dozer>().object_detected(1,col.gameObject.GetComponent<coin>().typ);
		}
		else if(this.gameObject.name == "spin_detect")
		{
			GameObject.Find("main").GetComponent<dozer>().object_detected(2,col.gameObject.GetComponent<coin>().typ);
		}
	}
}
