/*
 * Animates a popup under the progress_menu object. set_up parents it there, shrinks it to zero and
 * resets the timer. From then on, the timer added up each frame drives its growth and fade, and it
 * is destroyed after 3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class level_up : MonoBehaviour
{
	public string mytext;
	public float timer;


	// Use this for initialization
	public virtual void Start()
	{

	}


	// Update is called once per frame
	public virtual void Update()
	{
		timer += Time.deltaTime;

		if (timer > 3)
		{
			Destroy(gameObject);
		}

		move();

	}

	public virtual void set_up()
	{
		timer = 0;

		gameObject.transform.parent = GameObject.Find("progress_menu").transform;
		transform.localScale = new Vector3(0, 0, 0);
		((RectTransform)GetComponent(typeof(RectTransform))).anchoredPosition = new Vector2(0, 550);
	}

	public virtual void move()
	{
		//scaling
		if (timer < 1)
		{
			transform.localScale = new Vector3(timer, timer, timer);
			//fadeout
		}
		else if (timer > 2)
		{
			Color col = ((Image)GetComponent(typeof(Image))).color;
			// Alpha falls linearly from 1 at 2 seconds to 0 at 3; for example, at 2.5 seconds it
			// is 0.5.
			col.a = 3 - timer;
			((Image)GetComponent(typeof(Image))).color = col;
		}

	}

	public virtual void Main()
	{

	}

}
