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
			((dozer)(GameObject.Find("main").GetComponent("dozer")))	.object_detected(1,((coin)(col.gameObject.GetComponent("coin"))).typ);
		}
		else if(this.gameObject.name == "spin_detect")
		{
			((dozer)(GameObject.Find("main").GetComponent("dozer")))	.object_detected(2,((coin)(col.gameObject.GetComponent("coin"))).typ);
		}
	}
}
