/*
 * Shows a floating XP gain label under the progress_menu object. set_up parents and places it and
 * resets the timer, and set_text fills in the label. Each frame the label then rises and fades
 * until it is destroyed after 1.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class xp : MonoBehaviour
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

		if (timer > 1.5f)
		{
			Destroy(gameObject);
		}

		move();
	}

	public virtual void set_up()
	{
		timer = 0;

		gameObject.transform.parent = GameObject.Find("progress_menu").transform;
		((RectTransform)GetComponent(typeof(RectTransform))).anchoredPosition = new Vector2(0, -32);



	}

	public virtual void set_text(string s)
	{
		mytext = "+ " + s + " XP";
		((Text)gameObject.GetComponent(typeof(Text))).text = mytext;
		gameObject.transform.localScale = new Vector3(1, 1, 1);
	}

	public virtual void move()
	{
		//schieben nach oben			
		Vector2 pos = ((RectTransform)GetComponent(typeof(RectTransform))).anchoredPosition;
		// The label rises 100 units per second from -32, so at timer 1 its y is -132.
		pos.y = -32 - timer * 100;
		((RectTransform)GetComponent(typeof(RectTransform))).anchoredPosition = pos;

		//fadeout
		Color col = ((Text)GetComponent(typeof(Text))).color;
		// Alpha drops by half per second, so it is still 0.25 when the object is destroyed at 1.5
		// seconds.
		col.a = 1 - timer / 2;
		((Text)GetComponent(typeof(Text))).color = col;
	}


	public virtual void Main()
	{

	}




}
