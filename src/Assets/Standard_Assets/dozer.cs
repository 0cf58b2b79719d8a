/*
 * Runs a coin pusher game joined to a three-reel slot machine. Each frame, Update moves the pusher
 * body, steps the reel animation, starts queued spins, regenerates coins, refreshes the HUD and
 * turns touches into dropped coins. object_detected credits coins or tokens or calls start_spin,
 * which picks the outcome at once; the spin coroutine then reveals the reels and calls win, which
 * spawns payouts and awards XP. speichern writes the state to PlayerPrefs, including every
 * coin-tagged object as an 'a'/'b' delimited string, and load reads it back. save_backup keeps a
 * small text file that restore_backup reads when a stored regeneration_limit of 0 is loaded.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Globalization;
using UnityEngine.UI;
using System.IO;
using UnityScript.Lang;
using Random = UnityEngine.Random;

[System.Serializable] 
public class dozer : MonoBehaviour {
	/// <summary>
	/// schieben moves this object back and forth along x, turning around at 0 and at 1.7.
	/// </summary>
	public GameObject Body;
	// Bewegliches Dozeroberteil
	public GameObject walze1;
	// Walzenanimation 1
	public GameObject walze2;
	// Walzenanimation 2
	public GameObject walze3;
	// Walzenanimation 3
	public bool spinning;
	// Animation an?
	public float[] spin_time;
	// Animationszeiten
	public bool[] spin_bool; 
	// Für Animation true/false
	public int[] spin_result; 
	// Animationsergebnis
	public float spin_timer;
	// Vergangene Zeit der Animation
	public int spin_counter2;
	// Anzahl bisheriger Spins (für feste Ergebnisse)
	public Material[] walzen_mat = new Material[10];
	// für Animation
	public string start_string;
	// Münzen, die am Anfang in den Automat gesetzt werden
	public float reg_timer;
	// Regenerationscountdown
	public float level_hurdle;
	// bis zum Levelup benötigte Punkte
	public int tutorial;
	// aktuelle Stelle im Tutorial
	public float sound_volume;
	// 1 = Ton an, 0 = Ton aus
	public int ask;
	// Flag für Broke_Menu
	public DateTime epoch_start = new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);	
	// für Zeitmessung
	public int coins;
	// Anzahl der Münzen
	public int tokens;
	// Anzahl der Special-Münzen
	public int jackpot;
	/// <summary>
	/// Total XP over the whole game; levelup never resets it, so level_hurdle is compared against
	/// this running total.
	/// </summary>
	public int points;
	// XP
	public string[] my_skus;
	// Skus der Angebote im Angebots-Menü
	public float[] my_prices;
	// Preise der Angebote im Angebots-Menü
	public float regeneration;
	/// <summary>
	/// Seconds per regenerated coin; defaults to 25 in load, and upgrade(4) lowers it by 1 at a
	/// time while it is above 15.
	/// </summary>
	public float regeneration_time;
	// Regenerationszeit
	public int regeneration_limit;
	// Coin-Limit der Regeneration
	public int language;
	public bool sound;
	public bool vibra;
	/// <summary>
	/// Set to 1 by bought("adfree"); while it is 1, load shows no banner and fullscreen_ad shows no
	/// interstitial.
	/// </summary>
	public int adfree;
	// 1 = Werbefrei
	public float fence_position;
	// Stellung der Zäune
	public float bonus_height;
	// Stellung des Bodens
	public float token_progress;
	// unbenutzt
	public int first_time;
	// 1 = Tutorial beim ersten Start
	public int spin_counter;
	// Anzahl wartender Spins
	public int level;
	// Level
	public string stats_string;
	// Statistik als Text
	public int[] mystats;
	// Anzahl der Gewinne je Art
	public int coins_spent;
	// insgesamt gesetzte Münzen
	public int coins_earned;
	// insgesamt gewonnene Münzen
	public AudioSource speaker;
	// Variable für Sounds
	public AudioClip stop;
	// Audio-Clip beim Stoppen
	public AudioClip free_1;
	// Audio-Clip bei Free
	public AudioClip free_2;
	// Audio-Clip bei Free
	public AudioClip free_3;
	// Audio-Clip beim Freispin
	public AudioClip special_win;
	// Audio-Clip bei Special
	public AudioClip mini_win;
	// unbenutzt
	public AudioClip small_win;
	// Audio-Clip bei kleinem Win
	public AudioClip med_win;
	// Audio-Clip bei mittlerem Win
	public AudioClip big_win;
	// Audio-Clip bei großem Win
	public AudioClip jp1;
	// Audio-Clip bei Jackpot
	public AudioClip jp2;
	// Audio-Clip bei Jackpot
	public AudioClip level_up_sound;
	// Audio-CLip bei Levelup
	public GameObject shop_menu;
	// Pseudomenu GameObjects, die hin und her gesetzt werden
	public GameObject main_menu;
	// Pseudomenu GameObjects, die hin und her gesetzt werden
	public GameObject upgrade_menu;
	// Pseudomenu GameObjects, die hin und her gesetzt werden	
	public GameObject stats_menu;
	// Pseudomenu GameObjects, die hin und her gesetzt werden	
	public GameObject rangking_menu;
	// Pseudomenu GameObjects, die hin und her gesetzt werden
	public GameObject settings_menu;
	// Pseudomenu GameObjects, die hin und her gesetzt werden
	public GameObject short_instructions;
	// Pseudomenu GameObjects, die hin und her gesetzt werden
	public GameObject tutorial_menu;
	// Pseudomenu GameObjects, die hin und her gesetzt werden
	public GameObject broke_menu;
	// Pseudomenu GameObjects, die hin und her gesetzt werden
	public int my_id;
	// ID für die Highscore-Liste
	public string my_name;
	// Nutzername
	public float DropOffset;
	// Position für den Münzeinwurf
	public float dozer_speed = 1;
	// Geschwindigkeit zur Oberteil-Animation
	public int dozer_direction = 1;
	// Richtung zur Oberteil-Animation
	public GameObject coin_go;
	// Münze Prefab
	public GameObject token;
	// Special-Münze Prefab
	public GameObject barren;
	// Barren Prefab
	public GameObject diamant;
	// Diamant Prefab
	public string[] tutorial_texts;
	// Die einzelnen Tutorial-Texte
	public string[] tutorial_titles;
	// Die einzelnen Titel der Tutorial-Texte
	public GameObject tutorial_highlight;
	// Die Highlightbox
	public GameObject tutorial_text;
	// Die Textbox
	public GameObject tutorial_title;
	// Die Titel-Textbox
	public float[] highlight_position_x;
	// X-Position der Highlights
	public float[] highlight_position_y;
	// Y-Position der Highlights
	public float[] highlight_width;
	// Die Breite der Highlights
	public float[] highlight_height;
	// Die Höhe der Highlights
	public GameObject limit_progress;
	// (Regeneration) Visualisierung des Coin-Limits
	public GameObject time_progress;
	// (Regeneration) Visualisierung der Regenerationszeit
	public GameObject fence_progress;
	// (Boden) Visualisierung der Zäune
	public GameObject bonus_progress;
	// (Boden) Visualisierung des Bodens
	public GameObject progress;
	// Visualisierung des Fortschritts im Level
	public GameObject level_text;
	// Anzeige des Levels
	public GameObject points_text;
	// Anzeige des bisher erworbenen XPs
	public GameObject jp_bar;
	/// <summary>
	/// update_menu sets each bar's height from mystats: jp_bar index 0, free_spin_bar 1, gold_bar
	/// 2, diamond_bar 3, j_bar 4, q_bar 5, k_bar 6, a_bar 7.
	/// </summary>
	public GameObject free_spin_bar;
	public GameObject gold_bar;
	public GameObject diamond_bar;
	public GameObject j_bar;
	public GameObject q_bar;
	public GameObject k_bar;
	public GameObject a_bar;
	// Visualisierung der häufigkeit ausgezahlter Gewinne
	public GameObject spent_text;
	// Text-Feld für die insgesamt ausgegebenen Coins
	public GameObject won_text;
	// Text-Feld für die insgesamt erworbenen Coins
	public GameObject ratio_text;
	// Text-Feld Gewinn / Ausgabe-Ratio
	public GameObject slot_text;
	// Text-Feld für die insgesamt gespielten Spins
	public GameObject myname_input;
	// Text-Feld für den eingegebenen Nutzernamen
	public GameObject sound_button;
	/// <summary>
	/// update_menu shows sound_on_spr only when sound_volume is exactly 1, and sound_off_spr for
	/// any other value.
	/// </summary>
	public Sprite sound_on_spr;
	public Sprite sound_off_spr;
	/// <summary>
	/// The four preis_ values are recomputed by update_preise on every update_menu, and upgrade
	/// reads them from the last recomputation.
	/// </summary>
	public int preis_bonus;
	// Preis für die Boden-Verbesserung
	public int preis_fence;
	// Preis für die Zaun-Verbesserung
	public int preis_limit;
	// Preis für die Coin-Limit Verbesserung
	public int preis_time;
	// Preis für die Regenerations-Verbesserung
	public GameObject fence_text;
	// Text-Feld Preis Zäune
	public GameObject bonus_text;
	// Text-Feld Preis Boden
	public GameObject time_text;
	// Text-Feld Preis Regenerationszeit
	public GameObject limit_text;
	// Text-Feld Preis C-Limit
	public GameObject xptext;
	// XP-Feld PReFab
	public GameObject level_up_notification;
	// Level-Up-Feld PreFab
	public int mymenu;
	// derzeitig geöffnetes Pseudo-Menü
	public GameObject notification_screen;
	// zeigt Notifications an
	public GameObject notification_text;
	// zeigt Text in Notifications
	public bool noti;
	// Flag, dass eine Notofication an ist, um Fehler bei Button-Drücken zu finden
	public string url_string;
	// URL für Highscore
	public WWW myhtml;
	// temporär genutzt für HTML - WWW
	public string my_rank;
	// Rang des eigenen Nutzers
	public string nr_players;
	// Anzahl aller Nutzer
	public string[] top_ten_names;
	// Namen der top 10
	public string[] top_ten_scores;
	// Punkte der top 10
	public string[] url_result;
	// Strings aus den Highscores
	public GameObject[] top_ten_names_text;
	// Textbox für Namen im Rangking-Menu
	public GameObject[] top_ten_scores_text;
	// Textbox für Punkte im Rangking-Menu
	public GameObject my_rank_text;
	// Textbos für eigenen Rang
	public GameObject nr_players_text;
	// Textbox für Anzahl Spieler
	public GameObject my_name_text;
	// Textbox für eigenen Namen
	public string[] forbidden_names;
	// verbotene Wörter
	public GameObject[] price_gameobjects;
	// Textboxen für Angebote im Angebots-Menü
	
	public void Start () {
		// load parses eight comma-separated stats into mystats, so the array must exist before
		// load runs.
		mystats = new int[10];
		noti = false;
		// spin() indexes these arrays on every frame while spinning is true, so they are allocated
		// before Update can run.
		spin_time = new float[4];
		spin_bool = new bool[4];
		spin_result = new int[4];
		my_skus = new string[6];
		// The order of these SKUs must match price_gameobjects in update_prices; bought also
		// matches the same strings.
		my_skus = new string[] {"c1","c2","c3","t1","t2","adfree"};
		my_prices = new float[6];
		mymenu = 0;
		// ask is 2 while waiting for a coin drop, 1 once a drop has armed the broke check in
		// Update, and 0 after the player dismisses the broke menu (menu 52).
		ask = 2;
		level = 1;
		// GameObject.Find only returns active objects, so these menus must be active in the scene
		// at start; the first menu() call then hides them.
		shop_menu = GameObject.Find ("shop_menu");
		main_menu = GameObject.Find ("main_menu");
		settings_menu = GameObject.Find ("settings_menu");
		upgrade_menu = GameObject.Find ("upgrade_menu");
		stats_menu = GameObject.Find ("stats_menu");
		rangking_menu = GameObject.Find ("ranking_menu");
		short_instructions = GameObject.Find ("short_instruction");
		tutorial_menu = GameObject.Find ("tutorial");
		broke_menu = GameObject.Find ("broke_menu");
		spinning = false;
		spin_counter = 0;
		// Default coin layout, used by load when no "mysave" key exists and always by
		// restore_backup. Records end with 'b' and fields are split by 'a': type, x, y, z and
		// three euler angles, the same format speichern writes.
		start_string = "1a0.03999998a0.5400001a1.56a90a90.00002a0b1a0.03999997a0.5399998a0.18a90a90.00001a0b1a-0.42a0.54a-0.2600001a90a90.00002a0b1a-0.42a0.5400001a1.56a90a90.00002a0b1a-1.318a0.5400002a1.163a90a90.00001a0b1a-0.42a0.5399998a-1.17a90a90.00002a0b1a-0.866a0.5399998a-1.63a90a90.00002a0b1a-1.768337a0.5548145a-1.630711a85.8862a286.9666a196.9541b1a-0.866a0.5399997a-0.7099999a90a90.00002a0b1a0.5099999a0.5400001a1.56a90a90.00002a0b1a-1.318a0.5399998a-1.17a90a90.00003a0b1a-1.318a0.5399996a-1.63a90a90.00002a0b1a0.51a0.5399998a-1.63a90a90.00002a0b1a-0.42a0.5399998a-0.71a90a90.00001a0b1a-1.768245a0.5549939a1.622924a86.06284a272.1791a182.1596b1a-0.866a0.5400001a1.623a90a90.00002a0b1a-1.768238a0.5549945a0.7030634a86.06259a267.7404a177.7344b1a0.03999998a0.5399998a-1.17a90a90.00002a0b1a-0.866a0.5400001a1.163a90a90.00003a0b1a0.5099999a0.5400002a1.1a90a90.00002a0b1a-1.768115a0.5544739a-1.169884a85.95155a268.1284a178.1106b1a-1.767958a0.5547606a-0.7113011a85.63417a297.0208a206.9816b1a0.03999997a0.5400001a1.1a90a90.00004a0b1a-1.768202a0.5549586a1.162984a86.07449a270.7272a180.711b1a-0.42a0.5400001a1.1a90a90.00002a0b1a-0.4200001a0.5400001a0.64a90a90.00002a0b1a-0.42a0.54a0.18a90a90.00002a0b1a-0.866a0.5400001a0.7030001a90a90.00004a0b1a-0.866a0.5399998a-1.17a90a90.00002a0b1a-1.318a0.5400003a1.623a90a90.00002a0b1a-1.318a0.5399997a-0.71a90a90.00005a0b1a0.51a0.54a0.64a90a90.00002a0b1a0.5099999a0.54a0.18a90a90.00002a0b1a0.5099999a0.5399999a-0.71a90a90.00002a0b1a0.5099999a0.5399997a-1.17a90a90.00001a0b1a0.03999994a0.5400002a0.64a90a90.00003a0b1a0.03999998a0.54a-0.26a90a90.00002a0b1a0.51a0.54a-0.2600001a90a90.00005a0b1a0.04000011a0.5399993a-0.7099999a90a90.00003a0b1a-1.318a0.54a0.703a90a90.00003a0b1a0.03999998a0.5399998a-1.63a90a90.00002a0b1a-0.42a0.5399997a-1.63a90a90.00002a0b";
		// Must come before reg_timer is set below, because load supplies regeneration_time.
		load(true);
		reg_timer = regeneration_time;
		speaker = gameObject.GetComponent(typeof(AudioSource)) as AudioSource;
		// On first launch the tutorial (menu 11) opens; first_time is cleared here and saved as 0
		// by the next speichern.
		if(first_time == 1) {menu(11);first_time = 0;}
		else menu(10);		
	} 
	
	/// <summary>
	/// The order matters: a queued spin is started only on a frame where no spin is running, and
	/// the broke check runs after input has possibly spent the last coin.
	/// </summary>
	public void Update () {
		
		// A new spin() coroutine starts every frame while spinning is true. Each one runs
		// synchronously up to its first yield, so the reel step happens in this same frame. Only
		// the final reel stop yields; coroutines started after that find all spin_bool flags false
		// and do nothing.
		if (spinning == true) StartCoroutine (spin ());
		else {
			// At most one queued spin is started per frame. start_spin reads spin_counter for its
			// speed-up before it is decremented here.
			if(spin_counter>0){start_spin();spin_counter--;}
		}
		if(Input.GetKeyUp(KeyCode.Escape)) Application.Quit();
		schieben();
		update_gui();
		check_input();
		regenerieren();
		// The broke check starts once per drop: ask goes back to 2 so it fires again only after
		// another coin is dropped.
		if(ask==1&&coins<1) {StartCoroutine(check_broke());ask=2;}
	}
	//Die Dozerbox wird hin- und herbewegt
	public void schieben () {
		// The turnaround is checked before moving, so the body can overshoot 0 or 1.7 by one
		// frame's step. At dozer_speed 1, one pass takes about 1.7 seconds.
		if(Body.transform.position.x<=0) dozer_direction=1;
		else if (Body.transform.position.x>=1.7f) dozer_direction=-1;
		Body.transform.Translate(Vector3.right * dozer_speed * dozer_direction * Time.deltaTime);
	}
	
	//Coins, Barren oder Diamanten spawnen
	public void spawn (float x, float y, float z, int t) {spawn (x, y, z, t, 0, 0, 0);}
	
	/// <summary>
	/// t picks the prefab: 1 coin, 2 token, 3 bar, 4 diamond; any other value spawns nothing. The
	/// coin component's typ is set to t so that speichern can write the type back out.
	/// </summary>
	public void spawn (float x, float y, float z, int t, float xq, float yq, float zq) {
		if(t==1) {
			// The saved angles go into the y, z and w parts of the quaternion. The x and y euler
			// angles are then overwritten with 90 (bars and diamonds: x with -90), so the stored
			// rotation only partly carries over.
			GameObject coin_object = Instantiate (coin_go, new Vector3 (x,y,z),new Quaternion(0,xq,yq,zq)) as GameObject;
			Vector3 rotation_y=coin_object.transform.eulerAngles;
			rotation_y.y=90;
			coin_object.transform.eulerAngles=rotation_y;
			Vector3 rotation_x=coin_object.transform.eulerAngles;
			rotation_x.x=90;
			coin_object.transform.eulerAngles=rotation_x;
			(coin_object.GetComponent (typeof(coin)) as coin).typ=1;
			}
		else if(t==2) {
			GameObject token_object = Instantiate (token, new Vector3 (x,y,z),new Quaternion(0,xq,yq,zq)) as GameObject;
			Vector3 rotation_y=token_object.transform.eulerAngles;
			rotation_y.y=90;
			token_object.transform.eulerAngles=rotation_y;
			Vector3 rotation_x=token_object.transform.eulerAngles;
			rotation_x.x=90;
			token_object.transform.eulerAngles=rotation_x;
			(token_object.GetComponent (typeof(coin)) as coin).typ=2;			
			}
		else if(t==3) {
			GameObject bar_object = Instantiate (barren, new Vector3 (x,y,z),new Quaternion(0,xq,yq,zq)) as GameObject;
			Vector3 rotation_x=bar_object.transform.eulerAngles;
			rotation_x.x=-90;
			bar_object.transform.eulerAngles=rotation_x;
			(bar_object.GetComponent (typeof(coin)) as coin).typ=3;	
			}		
		else if(t==4) {
			GameObject diamond_object = Instantiate (diamant, new Vector3 (x,y,z),new Quaternion(0,xq,yq,zq)) as GameObject;
			Vector3 rotation_x=diamond_object.transform.eulerAngles;
			rotation_x.x=-90;
			diamond_object.transform.eulerAngles=rotation_x;
			(diamond_object.GetComponent (typeof(coin)) as coin).typ=4;	
			}
	}
		
	//multi-coins spawnen
	public IEnumerator multi_spawn(float x,float y,float z1,float z2,int i,int t,float w) {
		// The sign alternates with n: odd drops land at negative z and even drops at positive z,
		// each at a random distance up to z1-z2. With 1.3 and 0, drops fall within ±1.3. If i is 0
		// or less, nothing spawns.
		float z=0.0f;
		for (int n=1; n<=i; n++) {
			z=Mathf.Pow(-1,n)*Random.value * (z1 - z2);
			spawn (x,y,z,t);
			yield return new WaitForSeconds(w);
		}		
	}
	
	/// <summary>
	/// Counts random draws until one lands above the threshold, then logs the count. It turns the
	/// LED spin mode on but sets neither the reels nor spinning.
	/// </summary>
	public void start_spin2 () {
		int spin_counter2=0;
		(gameObject.GetComponent (typeof(led_controller)) as led_controller).spin_mode(true);
		float rand=Random.value*100;
		float x=0.0f;
		bool searching=true;
		while(searching){
			spin_counter2++;
			rand=Random.value*100;
			// |cos| floors to 1 only when the local counter is a multiple of 250, so x is 30 on
			// those draws (threshold 69.97) and 0 on all others (threshold 99.97).
			x=Mathf.FloorToInt(Mathf.Abs(Mathf.Cos(spin_counter2*Mathf.PI/250)))*30;			
			if(rand>99.97f-x) searching=false;
			}
		Debug.Log(spin_counter2.ToString()+" - "+x.ToString());
		}
		
		//öffentliche Funktion, die einen Spin- Vorgang startet
	public void start_spin() {
		// Every call adds 3 XP, including calls that only queue a spin.
		add_points(3);
		// While the reels are still turning, the request is queued for Update to start later.
		if(spinning==true) spin_counter++;
		else 
		{
			float time_adjust=0.0f;
			// Long queues speed the reels up: with 40 queued, time_adjust is 0.5, so reel 1 stops
			// at 0.1+0.45=0.55 s instead of 1.0 s.
			if(spin_counter<20) time_adjust=1;
			else time_adjust=20/(float)spin_counter;
			// spin_counter2 is saved, so the scripted results below happen once per save: spins 3
			// and 8 give a triple of symbol 1 to 3, spin 12 gives 777 and spin 15 gives 555.
			spin_counter2++;
			
			(gameObject.GetComponent (typeof(led_controller)) as led_controller).spin_mode(true);
			float rand=Random.value*100;
			
			//Bestimmung vom Gewinn
			spin_timer=0.0f;
			spin_time[0]=0.1f+0.9f*time_adjust;
			spin_time[1]=0.2f+1.8f*time_adjust;
			spin_time[2]=0.3f+2.7f*time_adjust;
			spin_bool[0]=true;
			spin_bool[1]=true;
			spin_bool[2]=true;
			spinning=true;
			// With special at 0, the 999 band is rand above 99.98, about 0.02 percent.
			float special=0;
			
			if(spin_counter2==3||spin_counter2==8) {
				int win_symbol=Mathf.CeilToInt(Random.value*3);
				spin_result[0]=win_symbol;
				spin_result[1]=win_symbol;
				spin_result[2]=win_symbol;	
				spin_time[2]=0.5f+4.5f*time_adjust;	
				}
			else if(spin_counter2==15){
				spin_result[0]=5;
				spin_result[1]=5;
				spin_result[2]=5;
				spin_time[2]=0.5f+4.5f*time_adjust;	
				}
			else if(spin_counter2==12){
				spin_result[0]=7;
				spin_result[1]=7;
				spin_result[2]=7;
				spin_time[2]=5;
				}
			else if(rand>(99.98f-special)){
				spin_result[0]=9;
				spin_result[1]=9;
				spin_result[2]=9;
				spin_time[2]=0.5f+4.5f*time_adjust;
				}
			else if(rand>=(99.7f-jackpot*jackpot*jackpot/5000000)){
				spin_result[0]=6;
				spin_result[1]=6;
				// Only the first two reels are fixed; the third is drawn from 1 to 8, so 66
				// becomes a full 666 jackpot about one time in eight and is otherwise paid as a
				// pair.
				spin_result[2]=Mathf.CeilToInt(Random.value*8);
				Debug.Log("Jackpot");
				spin_time[2]=0.5f+4.5f*time_adjust;		
				}
			else if(rand>=(92.2f-jackpot*jackpot*jackpot/5000000)){
				spin_result[0]=5;
				spin_result[1]=5;
				spin_result[2]=Mathf.CeilToInt(Random.value*8);
				spin_time[2]=0.4f+3.6f*time_adjust;
				Debug.Log("Free Spin");
				}
			else if(rand>=(80.2f-jackpot*jackpot*jackpot/5000000)){
				float randspecial=Random.value*100;
				// Specials split 60/40 between gold bars (7) and diamonds (8).
				if(randspecial<=60){
					spin_result[0]=7;
					spin_result[1]=7;
					spin_result[2]=Mathf.CeilToInt(Random.value*8);
					}
				else{
					spin_result[0]=8;
					spin_result[1]=8;
					spin_result[2]=Mathf.CeilToInt(Random.value*8);		
					}
				Debug.Log("Special");	
				}
			else if(rand>=(46.2f-jackpot*jackpot*jackpot/5000000)){
				float randwin=Random.value*100;
				// Win symbols split 40/30/20/10 between symbols 1, 2, 3 and 4.
				if(randwin<=40){
					spin_result[0]=1;
					spin_result[1]=1;
					spin_result[2]=Mathf.CeilToInt(Random.value*8);
					}
				else if(randwin<=70){
					spin_result[0]=2;
					spin_result[1]=2;
					spin_result[2]=Mathf.CeilToInt(Random.value*8);
					}
				else if(randwin<=90){
					spin_result[0]=3;
					spin_result[1]=3;
					spin_result[2]=Mathf.CeilToInt(Random.value*8);
					}
				else{
					spin_result[0]=4;
					spin_result[1]=4;
					spin_result[2]=Mathf.CeilToInt(Random.value*8);
					}
				Debug.Log("Win");
				}
			else {
				// A losing draw can still produce a triple or pair by chance, and win pays it as
				// usual.
				spin_result[0]=Mathf.CeilToInt(Random.value*8);
				spin_result[1]=Mathf.CeilToInt(Random.value*8);
				spin_result[2]=Mathf.CeilToInt(Random.value*8);			
				}
		}
	}
	
	//Animation
	public IEnumerator spin() {
		// time_adjust here is recomputed from the current spin_counter, so the post-spin wait can
		// differ from the speed chosen when the spin started.
		float time_adjust=0.0f;
		if(spin_counter<20) time_adjust=1;
		else time_adjust=20/(float)spin_counter;
		spin_timer+=Time.deltaTime;
		
		// Until its stop time, a reel shows a random material every frame; spin_bool makes sure
		// the final material and stop sound are applied only once.
		if(spin_timer<=spin_time[0]) walze1.GetComponent<Renderer>().material=walzen_mat[Mathf.CeilToInt(Random.value*8)];
		else if(spin_bool[0]==true){
			spin_bool[0]=false;
			walze1.GetComponent<Renderer>().material=walzen_mat[spin_result[0]];
			if(spin_result[0]==5)speaker.PlayOneShot(free_1,sound_volume);
			else if(spin_result[0]==6||spin_result[0]==9)speaker.PlayOneShot(jp1,sound_volume);
			else speaker.PlayOneShot(stop,sound_volume);
			}
		
		if(spin_timer<=spin_time[1]) walze2.GetComponent<Renderer>().material=walzen_mat[Mathf.CeilToInt(Random.value*8)];
		else if(spin_bool[1]==true){
			spin_bool[1]=false;
			walze2.GetComponent<Renderer>().material=walzen_mat[spin_result[1]];
			// The reel 2 sound builds on reel 1: free_2 only if both show 5, and jp2 only if both
			// show 6 or both show 9.
			if(spin_result[0]==5&&spin_result[1]==5)speaker.PlayOneShot(free_2,sound_volume);
			else if((spin_result[0]==6&&spin_result[1]==6)||(spin_result[0]==9&&spin_result[1]==9))speaker.PlayOneShot(jp2,sound_volume);
			else speaker.PlayOneShot(stop,sound_volume);
			}
			
		if(spin_timer<=spin_time[2]) walze3.GetComponent<Renderer>().material=walzen_mat[Mathf.CeilToInt(Random.value*8)];
		else if(spin_bool[2]==true){
			spin_bool[2]=false;
			walze3.GetComponent<Renderer>().material=walzen_mat[spin_result[2]];
			// win runs while spinning is still true, so any start_spin it triggers (555) goes into
			// the queue instead of restarting the reels.
			win(spin_result[0],spin_result[1],spin_result[2]);
			(gameObject.GetComponent (typeof(led_controller)) as led_controller).spin_mode(false);
			// spinning stays true during this pause, which holds back queued spins until the wait
			// ends.
			yield return new WaitForSeconds(0.1f+0.9f*time_adjust);
			spinning=false;
			}
	}
	
	public void win(int s1,int s2,int s3) {
		string s=null;
		// Triples are matched by string key: 3,3,3 becomes "333" and drops 30 coins 0.2 s apart,
		// which takes 6 s. mystats counts each triple kind for the stats screen.
		if(s1==s2&&s2==s3)	{
			s=s1.ToString()+s2.ToString()+s3.ToString();
			switch(s) {
				case "111": StartCoroutine(multi_spawn(1.8f,2.1f,1.3f,0.0f,10,1,0.2f));speaker.PlayOneShot(med_win,sound_volume);add_points(10);mystats[4]++;break;					
				case "222": StartCoroutine(multi_spawn(1.8f,2.1f,1.3f,0.0f,20,1,0.2f));speaker.PlayOneShot(med_win,sound_volume);add_points(10);mystats[5]++;break;
				case "333": StartCoroutine(multi_spawn(1.8f,2.1f,1.3f,0.0f,30,1,0.2f));speaker.PlayOneShot(med_win,sound_volume);add_points(20);mystats[6]++;break;
				case "444": StartCoroutine(multi_spawn(1.8f,2.1f,1.3f,0.0f,50,1,0.2f));speaker.PlayOneShot(big_win,sound_volume);add_points(20);mystats[7]++;break;
				// Each of the ten start_spin calls only queues a spin, because spinning is still
				// true, and each adds 3 XP on top of the 50.
				case "555": speaker.PlayOneShot(free_3,sound_volume);for(int k=0;k<10;k++) start_spin();mystats[1]++;add_points(50);break;
				// Pays out the current jackpot as coins, then resets it to 100.
				case "666": StartCoroutine(multi_spawn(1.8f,2.1f,1.3f,0.0f,jackpot,1,0.1f));speaker.PlayOneShot(big_win,sound_volume);add_points(100);mystats[0]++;jackpot=100;break;
				case "777": speaker.PlayOneShot(special_win,sound_volume);spawn(1.8f,2.1f,1-Random.value*2,3);add_points(50);mystats[2]++;break;
				case "888": speaker.PlayOneShot(special_win,sound_volume);spawn(1.8f,2.1f,1-Random.value*2,4);add_points(50);mystats[3]++;break;
				case "999": speaker.PlayOneShot(big_win,sound_volume);StartCoroutine(multi_spawn(1.8f,2.1f,1.3f,0.0f,6,2,0.2f));add_points(100);break;
				default: break;
			}
			// After any triple, the key values are also written to the backup file.
			save_backup(points.ToString(),coins.ToString(),tokens.ToString(),regeneration_limit.ToString(),regeneration_time.ToString(CultureInfo.InvariantCulture),fence_position.ToString(CultureInfo.InvariantCulture),bonus_height.ToString(CultureInfo.InvariantCulture));
		}
		else if(s1==s2)	{
			s=s1.ToString()+s2.ToString();
			add_points(5);
			switch(s) {
				case "11": StartCoroutine(multi_spawn(1.8f,2.1f,1.3f,0.0f,1,1,0.2f)); break;
				case "22": StartCoroutine(multi_spawn(1.8f,2.1f,1.3f,0.0f,2,1,0.2f)); break;
				case "33": StartCoroutine(multi_spawn(1.8f,2.1f,1.3f,0.0f,3,1,0.2f)); break;
				case "44": StartCoroutine(multi_spawn(1.8f,2.1f,1.3f,0.0f,5,1,0.2f)); break;
				case "55": StartCoroutine(multi_spawn(1.8f,2.1f,1.3f,0.0f,3,1,0.2f)); break;
				case "66": StartCoroutine(multi_spawn(1.8f,2.1f,1.3f,0.0f,5,1,0.2f)); break;
				case "77": StartCoroutine(multi_spawn(1.8f,2.1f,1.3f,0.0f,4,1,0.2f)); break;
				case "88": StartCoroutine(multi_spawn(1.8f,2.1f,1.3f,0.0f,4,1,0.2f));break;
				default: break;
			}
			speaker.PlayOneShot(small_win,sound_volume);
		}
		else {
			speaker.PlayOneShot(stop,sound_volume);
			// Every losing spin raises the jackpot by one, which enlarges the jackpot shift in
			// start_spin.
			jackpot+=1;
			}
	}
		
	/// <summary>
	/// d picks the zone. In zone 1, a coin gives 1 coin, a token 1 token, a bar 20 coins and a
	/// diamond 50 coins. In zone 2, a coin is turned into a spin instead of being credited, and the
	/// other items are credited and also start a spin.
	/// </summary>
	public void object_detected(int d,int t) {
		if(d==1) {
			if(t==1) {earn(1,1);}
			else if(t==2) {earn(2,1);}
			else if(t==3) {earn(1,20);}
			else if(t==4) {earn(1,50);}
		}
		else if(d==2) {
			if(t==1) {start_spin(); }
			else if(t==2) {earn(2,1);start_spin();}
			else if(t==3) {earn(1,20);start_spin();}
			else if(t==4) {earn(1,50);start_spin();}
		}
	}
		
	//Coins, XP verdienen
	public void earn(int i,int j) {
		// Coin XP is doubled below level 6 and above level 20: a bar at level 3 gives 20 coins and
		// 40 XP, and at level 10 it gives 20 XP. Tokens give 3 XP each, and only coins count
		// towards coins_earned.
		if(i==1) {
			coins+=j;
			coins_earned+=j;
			if(level<6||level>20) add_points(j*2);
			else add_points(j);
			}
		else if(i==2) {tokens+=j;add_points(j*3);}
	}
	
	//Regenerierung
	public void regenerieren() {
		// When coins are at or above the limit, the countdown freezes at its current value. Below
		// the limit, one coin is added each time it reaches zero, for example one every 25 s by
		// default.
		if(coins<regeneration_limit) {
			if(reg_timer<=0) {
				coins+=1;
				reg_timer=regeneration_time;
			}
			else
			reg_timer-=1*Time.deltaTime;	
		}
	}
	
	public void volume() {
		// Toggles between 1 and 0; any other stored value becomes 1.
		if(sound_volume==1) sound_volume=0;
		else sound_volume=1;
		speichern();
		update_menu();
		}
		
	//Speichern beim Beenden und durch die Speichern-Funktion
	public void OnApplicationQuit() {speichern();}
	
	/// <summary>
	/// Resuming reloads values without respawning coins, because the coins are still in the scene.
	/// The load also applies offline regeneration for the time since the pause was saved.
	/// </summary>
	public void OnApplicationPause(bool paus) {
		if(paus) speichern();
		else load(false);
	}
	
	//Spielstand auf dem Gerät speichern
	public void speichern() {
		// Every object tagged "coin" is written as typ, position and euler angles. Invariant
		// culture keeps the decimal point as '.' on every device locale, so load can read the
		// record back.
		GameObject[] coin_objects = GameObject.FindGameObjectsWithTag("coin");
		string mydata = String.Empty;
		foreach(GameObject coin_object in coin_objects) {
			mydata+=(coin_object.GetComponent(typeof(coin)) as coin).typ.ToString()+"a"+coin_object.transform.position.x.ToString(CultureInfo.InvariantCulture)+"a"+coin_object.transform.position.y.ToString(CultureInfo.InvariantCulture)+"a"+coin_object.transform.position.z.ToString(CultureInfo.InvariantCulture)+"a"+coin_object.transform.eulerAngles.x.ToString(CultureInfo.InvariantCulture)+"a"+coin_object.transform.eulerAngles.y.ToString(CultureInfo.InvariantCulture)+"a"+coin_object.transform.eulerAngles.z.ToString(CultureInfo.InvariantCulture)+"b";
		}
		// The pause or quit time is stored so that load can work out the offline coin
		// regeneration.
		save_time();
		PlayerPrefs.SetString("mysave",mydata);
		PlayerPrefs.SetInt("coins",coins);
		PlayerPrefs.SetInt("tokens",tokens);
		PlayerPrefs.SetInt("jackpot",jackpot);
		PlayerPrefs.SetInt("points",points);
		PlayerPrefs.SetInt("level",level);
		PlayerPrefs.SetInt("adfree",adfree);
		// The key "regeneration_limit2" must match the one read in load.
		PlayerPrefs.SetInt("regeneration_limit2",regeneration_limit);
		PlayerPrefs.SetFloat("regeneration_time",regeneration_time);
		PlayerPrefs.SetFloat("fence_position",fence_position);
		PlayerPrefs.SetFloat("bonus_height",bonus_height);
		// Only the first eight stats are saved, matching the eight that load parses.
		string stats_data=mystats[0]+","+mystats[1]+","+mystats[2]+","+mystats[3]+","+mystats[4]+","+mystats[5]+","+mystats[6]+","+mystats[7];
		PlayerPrefs.SetString("stats_string",stats_data);
		PlayerPrefs.SetInt("coins_earned",coins_earned);
		PlayerPrefs.SetInt("coins_spent",coins_spent);
		PlayerPrefs.SetInt("spin_counter2",spin_counter2);
		PlayerPrefs.SetInt("first_time",first_time);
		PlayerPrefs.SetInt("my_id",my_id);
		PlayerPrefs.SetString("my_name",my_name);
		PlayerPrefs.SetFloat("sound_volume",sound_volume);
		PlayerPrefs.SetInt("spin_counter",spin_counter);
		PlayerPrefs.Save();
	}
	
	public void save_time() {
		// Whole seconds since the Unix epoch, truncated to int.
		int myend=(int)(DateTime.UtcNow - epoch_start).TotalSeconds;
		PlayerPrefs.SetInt("mytime",myend);
		}
		
	//Spielstand laden, AdMob-Banner anzeigen
	public void load(bool spawn_coins) {
		// The defaults define a new game: 100 coins, jackpot 100, limit 50, 25 s regeneration,
		// fence 0, floor scale 1, tutorial on, no highscore id (-1) and the name "Stranger".
		spin_counter=PlayerPrefs.GetInt("spin_counter",0);
		coins=PlayerPrefs.GetInt("coins",100);
		tokens=PlayerPrefs.GetInt("tokens",0);
		jackpot=PlayerPrefs.GetInt("jackpot",100);
		points=PlayerPrefs.GetInt("points",0);
		level=PlayerPrefs.GetInt("level",1);
		spin_counter2=PlayerPrefs.GetInt("spin_counter2",0);
		regeneration_limit=PlayerPrefs.GetInt("regeneration_limit2",50);
		regeneration_time=PlayerPrefs.GetFloat("regeneration_time",25);
		fence_position=PlayerPrefs.GetFloat("fence_position",0);
		bonus_height=PlayerPrefs.GetFloat("bonus_height",1);
		adfree=PlayerPrefs.GetInt("adfree",0);
		first_time=PlayerPrefs.GetInt("first_time",1);
		my_id=PlayerPrefs.GetInt("my_id",-1);
		my_name=PlayerPrefs.GetString("my_name","Stranger");
		sound_volume=PlayerPrefs.GetFloat("sound_volume",1);
		if (adfree==0) AdmobAd.Instance().LoadBannerAd(AdmobAd.BannerAdType.SmartBanner, AdmobAd.AdLayout.TopCenter);
		coins_spent=PlayerPrefs.GetInt("coins_spent",0);
		coins_earned=PlayerPrefs.GetInt("coins_earned",0);
		stats_string=PlayerPrefs.GetString("stats_string","0,0,0,0,0,0,0,0");
		// The stats string must hold at least eight comma-separated numbers, otherwise indexing
		// stats_array fails.
		string[] stats_array = stats_string.Split(","[0]);
		for(int i=0;i<8;i++)
			mystats[i]=UnityBuiltins.parseInt(stats_array[i]);
		// Coins are only respawned on a full load from Start; the scene keeps its coins when
		// resuming from pause.
		if(spawn_coins==true) {
			string mysave=PlayerPrefs.GetString("mysave",start_string);
			string[] coin_array=null;
			string[] mycoin_array=null;
			coin_array = mysave.Split("b"[0]);
			Debug.Log("load_"+mysave);
			foreach(string s in coin_array) {
				// The trailing 'b' leaves an empty last piece, which is skipped.
				if(s!=String.Empty) {
					mycoin_array=s.Split("a"[0]);
					spawn(UnityBuiltins.parseFloat(mycoin_array[1]),UnityBuiltins.parseFloat(mycoin_array[2]),UnityBuiltins.parseFloat(mycoin_array[3]),UnityBuiltins.parseInt(mycoin_array[0]),UnityBuiltins.parseFloat(mycoin_array[4]),UnityBuiltins.parseFloat(mycoin_array[5]),UnityBuiltins.parseFloat(mycoin_array[6]));
				}
			}
		}	
		int mytime=PlayerPrefs.GetInt("mytime",0);
		int mynow=(int)(DateTime.UtcNow - epoch_start).TotalSeconds;
		int difference=mynow-mytime;
		// Offline regeneration gives one coin per full 180 s away, and only when below the limit.
		// One hour away is 3600/180 = 20 coins, so 40 coins with a limit of 50 becomes 50. With no
		// saved time (0), the difference is huge and the clamp fills up to the limit.
		if(coins<regeneration_limit) coins=Mathf.Clamp(coins+Mathf.FloorToInt(difference/180),0,regeneration_limit);
		// Total points needed to leave the current level: level 1 needs 500, level 2 needs
		// 500*(1.17+1)=1085 and level 3 needs about 1684.
		level_hurdle=500*(Mathf.Pow(1.17f,(level-1))+level-1);
		set_fences();
		// The floor object's z scale mirrors bonus_height, which upgrade(1) lowers.
		Vector3 bo=GameObject.Find("dozer_bottom_4").transform.localScale;
		bo.z=bonus_height;
		GameObject.Find("dozer_bottom_4").transform.localScale=bo;
		update_menu();
		// The limit defaults to 50, so 0 only comes from a stored value; in that case the backup
		// file is read two seconds later.
		if(regeneration_limit==0) StartCoroutine(restore_backup());
	}
	
	//Update der Texte im GUI
	public void update_gui() {
		(GameObject.Find ("coins_text").GetComponent(typeof(Text)) as Text).text=coins.ToString();
		(GameObject.Find ("timer_text").GetComponent(typeof(Text)) as Text).text=Mathf.CeilToInt(reg_timer).ToString();
		(GameObject.Find ("spins_text").GetComponent(typeof(Text)) as Text).text=spin_counter.ToString();
		(GameObject.Find ("jackpot_text").GetComponent(typeof(Text)) as Text).text=jackpot.ToString();
		(GameObject.Find ("tokens_text").GetComponent(typeof(Text)) as Text).text=tokens.ToString();
	}
	
	//Tutorial: Bubble mit nächster Info wird eingeblendet
	public void tutorial_move(int i) {
		// Step 6 is the last: going forward from it opens the short instructions. Going back from
		// step 0 stays at 0. The text and highlight arrays need entries 0 to 6.
		if(tutorial==6&&i>0)menu(10);
		else if(tutorial==0&&i<0){}
		else tutorial+=i;
		(tutorial_text.GetComponent(typeof(Text)) as Text).text=tutorial_texts[tutorial];
		(tutorial_title.GetComponent(typeof(Text)) as Text).text=tutorial_titles[tutorial];
		(tutorial_highlight.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta=new Vector2(highlight_width[tutorial],highlight_height[tutorial]);
		(tutorial_highlight.GetComponent(typeof(RectTransform)) as RectTransform).anchoredPosition=new Vector2(highlight_position_x[tutorial],highlight_position_y[tutorial]);
	}
	
	//Update aller Texte in Menüs
	public void update_menu() {
		// The progress bar shows points gained inside the current level. At level 2 the span is
		// 1085-500=585, so 800 points fill 300/585 of 1080 px, about 554 px.
		float head_level;
		float sub_bar;
		if(level==1){
			head_level=level_hurdle;
			sub_bar=points;
		}
		else {
			head_level=level_hurdle-500*(Mathf.Pow(1.17f,(level-2))+level-2);
			sub_bar=points-500*(Mathf.Pow(1.17f,(level-2))+level-2);
			}
		// Each upgrade bar maps its range to 0 to 530 px: fence 0 to -1, limit 50 to 100 (integer
		// halving), time 25 to 15 and floor scale 1 to 0.2.
		if(sound_volume==1)(sound_button.GetComponent(typeof(Image)) as Image).sprite=sound_on_spr;
		else	(sound_button.GetComponent(typeof(Image)) as Image).sprite=sound_off_spr;
		(fence_progress.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta=new Vector2(fence_position*-530,90);
		(limit_progress.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta=new Vector2((regeneration_limit/2-25)*21.2f,90);
		(time_progress.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta=new Vector2((25-regeneration_time)*53,90);
		(bonus_progress.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta=new Vector2((1-bonus_height)/0.8f*530,90);
		(progress.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta=new Vector2(sub_bar*1080/head_level,76);
		(level_text.GetComponent(typeof(Text)) as Text).text="Level "+level.ToString();
		(points_text.GetComponent(typeof(Text)) as Text).text=points.ToString()+" Points";
		(jp_bar.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta=new Vector2(65,240*mystats[0]/(Mathf.Max(mystats)+1));
		(free_spin_bar.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta=new Vector2(65,240*mystats[1]/(Mathf.Max(mystats)+1));
		(gold_bar.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta=new Vector2(65,240*mystats[2]/(Mathf.Max(mystats)+1));
		(diamond_bar.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta=new Vector2(65,240*mystats[3]/(Mathf.Max(mystats)+1));
		(j_bar.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta=new Vector2(65,240*mystats[4]/(Mathf.Max(mystats)+1));
		(q_bar.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta=new Vector2(65,240*mystats[5]/(Mathf.Max(mystats)+1));
		(k_bar.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta=new Vector2(65,240*mystats[6]/(Mathf.Max(mystats)+1));
		(a_bar.GetComponent(typeof(RectTransform)) as RectTransform).sizeDelta=new Vector2(65,240*mystats[7]/(Mathf.Max(mystats)+1));
		(spent_text.GetComponent(typeof(Text)) as Text).text=coins_spent.ToString();
		(won_text.GetComponent(typeof(Text)) as Text).text=coins_earned.ToString();
		(ratio_text.GetComponent(typeof(Text)) as Text).text=(Mathf.Round(coins_earned*1000f/coins_spent)/10).ToString()+" %";
		(slot_text.GetComponent(typeof(Text)) as Text).text=(mystats[0]+mystats[1]+mystats[2]+mystats[3]+mystats[4]+mystats[5]+mystats[6]+mystats[7]).ToString();
		// update_preise must run here so that upgrade sees prices matching the current upgrade
		// levels.
		update_preise();
		(myname_input.GetComponent(typeof(Text)) as Text).text=my_name;
		update_prices();
	}
	
	//Preise im Upgrade-Menü aktualisieren
	public void update_preise() {
		// Examples: floor price is 4 at scale 1 and 6 at 0.9; fence price is 5 at 0 and 8 at -0.2;
		// limit price is 1 at 50 and 2 at 60; time price is 2 at 25 and 5 at 15.
		preis_bonus=Mathf.CeilToInt(4+(1-bonus_height)*20);
		preis_fence=Mathf.CeilToInt(5+fence_position*-15);
		preis_limit=Mathf.CeilToInt((regeneration_limit-49f)/10);
		preis_time=Mathf.CeilToInt((26-regeneration_time)/3+1);
		(fence_text.GetComponent(typeof(Text)) as Text).text=preis_fence.ToString();
		(bonus_text.GetComponent(typeof(Text)) as Text).text=preis_bonus.ToString();
		(limit_text.GetComponent(typeof(Text)) as Text).text=preis_limit.ToString();
		(time_text.GetComponent(typeof(Text)) as Text).text=preis_time.ToString();	
	}
	
	//Upgrade-System: Verbesserung der Spielmechanik
	public void upgrade(int i) {
		// i picks the upgrade: 1 lowers the floor scale by 0.1 while above 0.2, 2 moves the fence
		// by -0.2 while above -1, 3 adds 2 to the coin limit while below 100, and 4 cuts 1 s from
		// regeneration while above 15. Each needs enough tokens.
		if(bonus_height>0.2f&&i==1&&tokens>=preis_bonus){
			tokens-=preis_bonus;
			bonus_height-=0.1f;		
			Vector3 bo=GameObject.Find("dozer_bottom_4").transform.localScale;
			bo.z=bonus_height;
			GameObject.Find("dozer_bottom_4").transform.localScale=bo;
			}
		else if(i==2&&fence_position>-1&&tokens>=preis_fence){
			tokens-=preis_fence;
			fence_position-=0.2f;
			set_fences();
			}
		else if(i==3&&regeneration_limit<100&&tokens>=preis_limit){
			tokens-=preis_limit;
			regeneration_limit+=2;
			}
		else if(i==4&&regeneration_time>15&&tokens>=preis_time){
			tokens-=preis_time;
			regeneration_time-=1;
			}
		// The menu refresh and save run even when nothing was bought.
		update_menu();
		speichern();
	}
	
	public void set_fences() {
		// The fence group's x position is fence_position scaled by 1.2, so it ranges from 0 to
		// -1.2.
		float x=fence_position*1.2f;
		Vector3 fe=GameObject.Find("banden").transform.position;
		fe.x=x;
		GameObject.Find("banden").transform.position=fe;
	}
	
	//XP verdienen und ggfs. Levelup
	public void add_points(int i) {
		// Shows the gained amount by creating the xptext prefab at the origin and passing i to its
		// xp component.
		GameObject myxp=Instantiate (xptext, new Vector3 (0,0,0),new Quaternion(0,0,0,0)) as GameObject;
		(myxp.GetComponent(typeof(xp)) as xp).set_up();
		(myxp.GetComponent(typeof(xp)) as xp).set_text(i.ToString());
		points+=i;
		update_menu();
		// Only one level is gained per call, even if points pass several hurdles; later calls
		// catch up one level at a time.
		if(points>=level_hurdle) levelup();
	}
	
	//Levelup durchführen, Belohnung ausschütten
	public void levelup() {
		// The level-up reward is three tokens dropped at z -0.77, 0 and 0.77, followed by a save
		// and a backup.
		level+=1;
		level_hurdle=500*(Mathf.Pow(1.17f,(level-1))+level-1);
		GameObject lev_notif=Instantiate(level_up_notification,new Vector3(0,0,0),new Quaternion(0,0,0,0)) as GameObject;
		(lev_notif.GetComponent(typeof(level_up)) as level_up).set_up();
		spawn(1.8f,2.1f,-0.77f,2);
		spawn(1.8f,2.1f,0,2);
		spawn(1.8f,2.1f,0.77f,2);
		speaker.PlayOneShot(level_up_sound,sound_volume);
		speichern();
		save_backup(points.ToString(),coins.ToString(),tokens.ToString(),regeneration_limit.ToString(),regeneration_time.ToString(CultureInfo.InvariantCulture),fence_position.ToString(CultureInfo.InvariantCulture),bonus_height.ToString(CultureInfo.InvariantCulture));
	}
	
	//Ein-/Ausgabe verarbeiten
	public void check_input() {
		// Only touches that begin this frame count, and only in menu 0 or 10 with no notification
		// open. A touch in the top quarter opens the main menu; any other touch closes the menus
		// and drops a coin if the player has one.
		for(int i=0;i<Input.touchCount;i++)
			if(Input.GetTouch(i).phase == TouchPhase.Began)
				if(mymenu==0||mymenu==10)
					if(noti==false)
						if((Input.GetTouch (i).position.y/Screen.height>0.75f))
							menu(1);
						else {
							menu(0);
							if(coins>0){
								// The touch x maps to a drop offset from 0 to -1 across the middle
								// 70 percent of the screen. A touch at 50 percent gives
								// -(0.5-0.15)/0.7 = -0.5, so z = 1.55-1.55 = 0; the edges drop at
								// z 1.55 and -1.55.
								if(Input.GetTouch(i).position.x/Screen.width<0.15f) DropOffset=0;
								else if(Input.GetTouch(i).position.x/Screen.width>0.85f) DropOffset=-1;
								else DropOffset=-(Input.GetTouch(i).position.x-Screen.width*0.15f)/(Screen.width*0.7f);
								spawn(1.8f,2.1f,1.55f+DropOffset*3.1f,1);
								save_time();
								coins-=1;
								coins_spent+=1;
								// Arms the broke check in Update once coins run out.
								if(ask==2) ask = 1;
							}
						}
	}
	//Menüs zeigen
	public void menu(int i) {
		// Every panel is hidden first, so exactly one shows afterwards, or none for code 0. Codes
		// 41 and 51 to 52 are actions rather than panels.
		update_menu();
		mymenu=i;
		main_menu.SetActive(false);upgrade_menu.SetActive(false);settings_menu.SetActive(false);	stats_menu.SetActive(false); rangking_menu.SetActive(false); shop_menu.SetActive(false);short_instructions.SetActive(false);tutorial_menu.SetActive(false);notification_screen.SetActive(false);broke_menu.SetActive(false);
		if(i==0) return;
		else if(i==1) {main_menu.SetActive(true);fullscreen_ad(20);save_backup(points.ToString(),coins.ToString(),tokens.ToString(),regeneration_limit.ToString(),regeneration_time.ToString(CultureInfo.InvariantCulture),fence_position.ToString(CultureInfo.InvariantCulture),bonus_height.ToString(CultureInfo.InvariantCulture));}
		else if(i==2) {upgrade_menu.SetActive(true);fullscreen_ad(200);}
		else if(i==3) shop_menu.SetActive(true);
		else if(i==4) {stats_menu.SetActive(true);fullscreen_ad(200);}
		else if(i==5) {settings_menu.SetActive(true);fullscreen_ad(400);}
		else if(i==10) short_instructions.SetActive(true);
		else if(i==11) {tutorial_menu.SetActive(true);tutorial=-1;tutorial_move(1);}
		else if(i==41) StartCoroutine(send_score());
		else if(i==42) rangking_menu.SetActive(true);
		else if(i==50) {broke_menu.SetActive(true);ask=2; }
		else if(i==51) {menu(0);swap_special();}
		else if(i==52) {menu(0);ask=0;}
	}

	//Notification anzeigen und eine Nachricht ausgeben
	public void show_notification(string message) {notification_screen.SetActive(true);(notification_text.GetComponent(typeof(Text)) as Text).text=message;noti=true;}
	public void hide_notification() {notification_screen.SetActive(false);noti=false;}
	//Interstitial in Abhängigkeit von der Prozentzahl anzeigen
	public void fullscreen_ad(float i){if(i>Random.Range(0,1000)&&adfree==0) AdmobAd.Instance().LoadInterstitialAd();}
	//Im-App-Käufe abwickeln
	public void buy(string sku){GoogleIAB.Instance().Purchase(sku); save_backup(points.ToString(),coins.ToString(),tokens.ToString(),regeneration_limit.ToString(),regeneration_time.ToString(CultureInfo.InvariantCulture),fence_position.ToString(CultureInfo.InvariantCulture),bonus_height.ToString(CultureInfo.InvariantCulture));}
	/// <summary>
	/// An unknown SKU changes nothing but still triggers a save.
	/// </summary>
	public void bought(string sku){switch(sku) {
		case "c1": coins+=50;break;
		case "c2": coins+=110;break;
		case "c3": coins+=230;break;
		case "t1": tokens+=5;break;
		case "t2": tokens+=12;break;
		case "adfree": adfree=1;break;
	}
	speichern();
	}
	//Punktzahl versenden und eine Punktetabelle mit 10 Plätzen empfangen
	public IEnumerator send_score() {
		// An id of -1 means no highscore id yet, so one is requested first and parsed from the
		// response body.
		if (my_id==-1) {
		url_string = "http://highscore.example/new_id.php";
		myhtml = new WWW (url_string);
		yield return myhtml;
		if(!String.IsNullOrEmpty(myhtml.error)) {
			// Any request error is reported as no connection, returns to the main menu and stops
			// the coroutine.
			Debug.Log(myhtml.error);menu(1);show_notification("No Internet Connection");yield break;
		}
		my_id=UnityBuiltins.parseInt(myhtml.text);
		}
		url_string = "http://highscore.example/update_score.php?id="+my_id.ToString()+"&name="+WWW.EscapeURL(my_name.ToString())+"&score="+points.ToString();
		myhtml = new WWW (url_string);
		yield return myhtml;
		
		if(!String.IsNullOrEmpty(myhtml.error)) {
			Debug.Log(myhtml.error);menu(1);show_notification("No Internet Connection");yield break;
		}
		// The response must contain at least four ';' fields: comma-separated names,
		// comma-separated scores, player count and own rank, with at least ten names and ten
		// scores.
		url_result=myhtml.text.Split(";"[0]);
		top_ten_names=url_result[0].Split(","[0]);
		top_ten_scores=url_result[1].Split(","[0]);
		nr_players=url_result[2];
		my_rank=url_result[3];
		for(int i=0;i<10;i++) {
			(top_ten_names_text[i].GetComponent(typeof(Text)) as Text).text=top_ten_names[i];
			(top_ten_scores_text[i].GetComponent(typeof(Text)) as Text).text=top_ten_scores[i];
		}
		(nr_players_text.GetComponent(typeof(Text)) as Text).text=nr_players;
		(my_rank_text.GetComponent(typeof(Text)) as Text).text=my_rank;
		menu(42);
		(my_name_text.GetComponent(typeof(Text)) as Text).text=my_name;		
	}
	
	//Namensänderung zensieren
	public void change_name() {
		// Only the name is lower-cased, so forbidden_names entries must be lower-case to match.
		// Any match replaces the whole name.
		my_name=(GameObject.Find ("name_input_text").GetComponent(typeof(Text)) as Text).text;
		foreach(string n in forbidden_names) {
			if(my_name.ToLower().Contains(n)) my_name="NoStrongWords";
		}

		StartCoroutine(send_score());
	}

	//Preise im Angebots-Menü aktualisieren
	public void update_prices() {
		// Fills the six offer prices by index, so my_skus and price_gameobjects must line up.
		for(int i=0;i<6;i++) {
			my_prices[i]=GoogleIAB.Instance().GetItemPrice(my_skus[i]);
			(price_gameobjects[i].GetComponent(typeof(Text)) as Text).text=my_prices[i].ToString();
			}
		}
		
	//Broke Menu: Special-Münze gegen Münzen tauschen
	public void swap_special() {
		// Trades 1 token for 20 coins; ask returns to 2 so the broke check can arm again.
		if(tokens>0) {tokens-=1; coins+=20; show_notification("You sold 1 SPECIAL coin for 20 coins."); ask=2;}
		else {show_notification("You don't have any SPECIAL coins to sell."); ask=2;}
	}
	
	//Prüfen, ob der Spieler pleite ist
	public IEnumerator check_broke() {
		// The player counts as broke only with no queued spins and zero coins, and still so five
		// seconds later with no coin spent in between, because coins already on the table may yet
		// fall.
		int myspending=coins_spent;
		if(spin_counter==0&&coins==0) {
			yield return new WaitForSeconds(5);
			if(spin_counter==0&&coins==0&&coins_spent==myspending) menu(50);
		}
	}
	
	//Backup auf dem Gerät anlegen
	public void save_backup(string p,string c,string t,string s1,string s2,string s3,string s4) {
		// Overwrites the file each time with a header line and one colon-separated line: points,
		// coins, tokens, limit, time, fence, floor scale and level.
		string fn="storage/emulated/0/bu.txt";
		StreamWriter bu = File.CreateText (fn);
		bu.WriteLine("Coin Pusher 2 - Backup");
		bu.WriteLine(p+":"+c+":"+t+":"+s1+":"+s2+":"+s3+":"+s4+":"+level.ToString());
		bu.Close();
	}
	
	//Backup von dem Gerät laden
	public IEnumerator restore_backup() {
		string fn="storage/emulated/0/bu.txt";
		// The two-second wait comes before the file is read.
		yield return new WaitForSeconds(2);
		if (File.Exists(fn)) {
			StreamReader bu = File.OpenText(fn);
			string line;
			line = bu.ReadLine();
			// The first line is the header; only the second line holds values, and it must have
			// all eight fields.
			line = bu.ReadLine();
			string[] backup=null;
			backup = line.Split(":"[0]);
			points=UnityBuiltins.parseInt(backup[0]);
			coins=UnityBuiltins.parseInt(backup[1]);
			tokens=UnityBuiltins.parseInt(backup[2]);
			regeneration_limit=UnityBuiltins.parseInt(backup[3]);
			regeneration_time=UnityBuiltins.parseFloat(backup[4]);
			fence_position=UnityBuiltins.parseFloat(backup[5]);
			bonus_height=UnityBuiltins.parseFloat(backup[6]);
			level=UnityBuiltins.parseInt(backup[7]);
			bu.Close();
		}
		level_hurdle=500*(Mathf.Pow(1.17f,(level-1))+level-1);
		update_menu();
		// The default coin layout is spawned whether or not the file exists, in addition to the
		// coins load has already spawned.
		string mysave=start_string;
		string[] coin_array=null;
		string[] mycoin_array=null;
		coin_array = mysave.Split("b"[0]);
		Debug.Log("load_"+mysave);
		foreach(string s in coin_array) {
			if(s!=String.Empty) {
				mycoin_array=s.Split("a"[0]);
				spawn(UnityBuiltins.parseFloat(mycoin_array[1]),UnityBuiltins.parseFloat(mycoin_array[2]),UnityBuiltins.parseFloat(mycoin_array[3]),UnityBuiltins.parseInt(mycoin_array[0]),UnityBuiltins.parseFloat(mycoin_array[4]),UnityBuiltins.parseFloat(mycoin_array[5]),UnityBuiltins.parseFloat(mycoin_array[6]));
			}
		}
	}
}
