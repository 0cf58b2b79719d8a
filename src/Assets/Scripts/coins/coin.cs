/*
 * Each frame, removes the object once its y position drops below -3; typ holds a value other
 * scripts read.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Runtime;

[Serializable]
public class coin : MonoBehaviour
{

	public int typ;

	 void Start()
	{	
	}

	 void Update()
	{
		checkpos();
	}
	
	public virtual void checkpos()
	{
		if((this.gameObject.transform.position.y < - 3))
		{
			Debug.Log("tot");
			UnityEngine.Object.Destroy(this.gameObject);
		}
	}
}
