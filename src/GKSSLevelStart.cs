/*
 * Shows a level-start panel when a scene-select event names this object, fills it with per-element
 * enemy counts and goal previews for the current level, then fades and slides it in. Start
 * subscribes ShowScene to that event, hooks the slide-out callback and hides the object. Closing
 * stores a value in WMap.auto_open_map, slides the panel out and fades; SlidingWindowClosed
 * returns to the world map only when that value is negative. The back button is registered while
 * the panel is open and acts only when BackButtonScanner.current_focus equals Focus. A record
 * button toggles screen recording, and a successful start runs a coroutine that pulses
 * blinking_light until blink is cleared.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GKSSLevelStart : MonoBehaviour,IBackButton 
{

	/// <summary>
	/// Static, so shared by every instance; set true in ShowScene and false on close and in
	/// OnDestroy.
	/// </summary>
	public static bool IsOpen; 

	/// <summary>
	/// Set true only by a successful record-start result; StartReplayKit reads it to choose between
	/// stopping and starting.
	/// </summary>
	public static bool replayKitOn = false;
	public GameObject replaykit_button, element_group_object,parchment,weapon_select;
	public UIPanelSlide parchment_animator;
	public mbsScreenFader fader;
	
	public RectTransform goal_element_object;
	public Transform hearts_prefab,element_prefab;
	
	public Sprite e_fire,e_ice,e_lightn,e_poison,e_none;
	
	public Image blinking_light;
	
	public float blink_speed = 0.6f;
	public float blinkDelay = 0.2f;
	public eTELROZOLevelNames level_to_load = eTELROZOLevelNames._3_GameScene;
	

	
	public TextMeshProUGUI level_text,goals_text;
	
	private RectTransform selected_heart ;
	
	/// <summary>
	/// Loop condition for doBlinking; while true, HandleActionRecordStarted will not start a second
	/// coroutine.
	/// </summary>
	private bool blink;
	
	public eBackButtonFocus Focus;
	
	
	public void ShowScene(eTELROZOLevelNames levelname)
	{
		// Every instance hears the same event, and only the one whose GameObject name equals the
		// enum value's name responds, e.g. an object named "_3_GameScene" for
		// eTELROZOLevelNames._3_GameScene.
		if(name == levelname.ToString())
		{
			
			RegisterBackButton();
			
			BackButtonScanner.current_focus = Focus;
			
			gameObject.SetActive(true); 
			
			IsOpen = true;

			ShowElements();

			// Last sibling is drawn on top of the other UI under the same parent.
			transform.SetAsLastSibling();
			
			
			// The weapon-select button is shown only when there are more than two weapon keys.
			weapon_select.SetActive(Inventory.Weapons.Keys.Length>2);

		}
		

	}
	
	/// <summary>
	/// Called through parchment_animator.onFinshSlideOut (hooked in Start) once the slide-out
	/// finishes.
	/// </summary>
	void OnSceneHidden()
	{
		BackButtonScanner.current_focus = eBackButtonFocus.Map;
		
		gameObject.SetActive(false);
		
		weapon_select.SetActive(false);
	}		
	
	
	public void ShowMagicEquipSscreen()
	{
		TELROZOEvents.OnSelectScene(eTELROZOLevelNames.Config_1_MagicSelect);
		
		weapon_select.SetActive(false);
	}
	
	public void ShowArmourEquipSscreen()
	{	
		TELROZOEvents.OnSelectScene(eTELROZOLevelNames.Config_0_WeaponEquip);
		
		weapon_select.SetActive(false);
	}
	
	
	public void CloseLevelSelect()
	{
	
		IsOpen = false;
		// -1 makes SlidingWindowClosed reopen the world map.
		CloseLevelSelect(-1);
	}
	
	public void CloseLevelSelect(int auto_open)
	{
		
		
		UnregisterBackButton();
	
		// A negative value means "return to the world map"; onTargetDestinationReached stores a
		// level ID here instead.
		WMap.auto_open_map = auto_open;
		
		parchment_animator.SlideOut();
		fader.FadeIn();
		
		IsOpen = false;		
				
	}
	
	
	public void SlidingWindowClosed()
	{
		weapon_select.SetActive(false);
		
		// Moves the panel behind its siblings so it no longer covers them.
		transform.SetAsFirstSibling();
		
		gameObject.SetActive(false);
		
		if(WMap.auto_open_map<0)
		{
			TELROZOEvents.OnSelectScene(eTELROZOLevelNames._1_WorldMap);
			
			BackButtonScanner.current_focus = eBackButtonFocus.Map ;
		}
	}
	
	/// <summary>
	/// Alpha moves by deltaTime × blink_speed × direction each frame; at 0 or 1 it holds for
	/// blinkDelay and reverses. With blink_speed 0.6, one ramp takes about 1.67 s, then a 0.2 s
	/// hold.
	/// </summary>
	IEnumerator doBlinking()
	{
			Debug.LogWarning("Starting the blinking routine");
			blinking_light.gameObject.SetActive(true);
	
			Color c = blinking_light.color;

			int direction  =1;

			c.a= 0;

			while(blink)
			{
				
				c.a +=Time.deltaTime*blink_speed*direction;
				
				// Clamping makes alpha land exactly on 0 or 1, so the equality test below can
				// trigger the reversal.
				if(c.a<0) c.a =0;
				if(c.a>1) c.a =1;
				
				blinking_light.color = c;
				
				if(c.a==0||c.a ==1)
				{
					yield return new WaitForSeconds(blinkDelay);
					direction*=-1;
				}
				else
				{
					yield return new WaitForEndOfFrame();
				}
					
				
				
			}
			
			Debug.LogWarning("Ending the blinking routine");

	}
	
	public  void onTargetDestinationReached()
	{
		// Storing the level ID leaves auto_open_map non-negative for whichever screen opens next.
		WMap.auto_open_map = TELROZOLevel.CurrentLevelInfo.ID;

		// With exactly one powerup defined the level scene loads directly; otherwise the magic
		// equip screen comes first.
		if(Inventory.Powerups.defined.Count==1)
		{
			SceneManager.LoadScene(level_to_load.ToString());
		}
		else
		{
			ShowMagicEquipSscreen();
		}
	}

	
	void Start () 
	{
		replayKitOn = false;
		
		// With recording available the record button is shown and the light stays hidden until a
		// recording actually starts.
		if(ISN_ReplayKit.Instance.IsAvailable)
		{
			
			
			
			if(null != blinking_light)
			{
				blinking_light.gameObject.SetActive(false);
			}
			
			replaykit_button.SetActive(true);
			
			ISN_ReplayKit.ActionRecordStarted += HandleActionRecordStarted;
			ISN_ReplayKit.ActionRecorderDidChangeAvailability += HandleAvailabilitychanged;
			
		}
		else
		{
	
			replaykit_button.gameObject.SetActive(false);
			
		}

		
		parchment_animator.onFinshSlideOut += OnSceneHidden;
		
		weapon_select.SetActive(false);
		
		TELROZOEvents.Instance.onSelectScene += ShowScene;
		
		// Stays hidden until ShowScene activates it.
		gameObject.SetActive(false);
		
	}

	void OnDestroy()
	{
		UnregisterBackButton();
		
		// Mirrors the check in Start, so the handlers are removed only where they were added.
		if(ISN_ReplayKit.instance.IsAvailable)
		{
			ISN_ReplayKit.ActionRecordStarted -= HandleActionRecordStarted;
			ISN_ReplayKit.ActionRecorderDidChangeAvailability -= HandleAvailabilitychanged;
		}
		
		if(null!=TELROZOEvents.Instance)
		{
			TELROZOEvents.Instance.onSelectScene -= ShowScene;
		}

		 
		blink = false;
		IsOpen = false;

	}
	
	private void HandleAvailabilitychanged (bool available) {
	}
	
	void HandleActionRecordStarted (ISN_Result res) {
		
		if(res.IsSucceeded) {
			
			Debug.Log("Recording Has Started and blinking-light is found? "+ (null != blinking_light));

			// Starts the blink loop only when the light exists and no loop is running; replayKitOn
			// is set either way so the next press stops recording.
			if(null != blinking_light&&!blink)
			{
				blink = true;
				StartCoroutine(doBlinking() );
			}
			else
			{
				Debug.LogWarning("Sorry, an error occured");

				Debug.Log("If this really is a memory leak, this messge should never show up in XCode:" + gameObject.name);
			}
			
			replayKitOn = true;
		}
	}
	
	/// <summary>
	/// replayKitOn does not flip here on start; it becomes true only when HandleActionRecordStarted
	/// reports success.
	/// </summary>
	public void StartReplayKit () {
		if(replayKitOn)
		{
			replayKitOn = false;
			blink = false;
			blinking_light.gameObject.SetActive(false);
			if(ISN_ReplayKit.Instance.IsAvailable) 
			{
				ISN_ReplayKit.Instance.StopRecording ();
			}
		}
		else
		{
			 if(ISN_ReplayKit.Instance.IsAvailable) {
				ISN_ReplayKit.Instance.StartRecording(true);
			} 
		}
	}
	
	void ShowElements()
	{
		TELROZOLevelData lvl_dat = TELROZOLevel.CurrentLevelInfo;
		
		goals_text.characterSpacing = DTranslation.characterSpacing;
		level_text.characterSpacing = DTranslation.characterSpacing;
		
		level_text.text = string.Format(DB.COPY.level_start_title.copy, TELROZOLevel.selected_map + 1);
		goals_text.text = DB.COPY.level_start_goals.copy;


		// EnemyWaves and the '|'-split EnemyAttackRate are read in parallel by index, which
		// advances before any skip so both stay aligned; atk_waves needs at least as many entries
		// as enemies.
		string[] enemies = lvl_dat.EnemyWaves;

		int fire_count = 0;
		int ice_count = 0;
		int lightning_count = 0;
		int poison_count = 0;
		int none_count = 0;
		
		
		int counted_element_types = 0;
		
		int total_element_types= 0;
		
		string[] atk_waves = DB.LEVEL_DATA[TELROZOLevel.CurrentLevelInfo.ID].EnemyAttackRate.Split('|');

		int index = -1;

		foreach(string enemy in enemies)
		{
			index++;

			if(enemy == "NONE" || enemy == string.Empty)
			{
				continue;
			}
			
			
			if(enemy.IndexOf("CHEST")>=0)
			{
				continue;
			}
			
			// Waves whose attack-rate entry begins with "99" are left out of the counts.
			if(atk_waves[index].IndexOf("99")==0)
			{
				continue;
			}
			
			// The scan does not stop at the first match, so each DB.ENEMIES entry with this ID
			// adds to the counts.
			foreach(DBTypes.ENEMIES en in DB.ENEMIES)
			{
				if(en.ID == enemy)
				{	
					switch(en.Element)
					{
						case DBTypes.ENEMIES.eElement.FIRE:
						{
							// total_element_types grows on the first enemy of each element, giving
							// the number of icons to build; e.g. fire, fire, ice gives fire_count
							// 2, ice_count 1, total 2.
							if (fire_count==0) total_element_types++;
							
							fire_count++;
							
							break;
						}
							
						case DBTypes.ENEMIES.eElement.ICE:
						{
							if (ice_count==0) total_element_types++;
							
							ice_count ++;
							break;
						}
							
						case DBTypes.ENEMIES.eElement.LIGHTNING:
						{
							if (lightning_count==0) total_element_types++;
							
							lightning_count ++;
							break;
						}
							
						case DBTypes.ENEMIES.eElement.POISON:
						{
							if (poison_count==0)total_element_types++;
							
							poison_count ++;
							break;
						}
							
						default:
						{
							if (none_count==0)total_element_types++;
							
							none_count ++;
							break;
						}
							
							
							
					}
				}
			}
		}
		

		
		{
			int i = 0;
			
			// Old icons and goal previews are cleared so repeated openings do not stack them.
			if(element_group_object.transform.childCount>0)
			{
				for(i = element_group_object.transform.childCount-1;i>=0;i--)
				{
					Destroy(element_group_object.transform.GetChild(i).gameObject);
				}
			}
			
			if(goal_element_object.transform.childCount>0)
			{
				for(i = goal_element_object.transform.childCount-1;i>=0;i--)
				{
					Destroy(goal_element_object.transform.GetChild(i).gameObject);
				}
			}
		}
		
		// Each pass takes the first non-zero count in the order ice, fire, lightning, none, poison
		// and zeroes it, so each distinct element gets one icon; the example above yields "x1"
		// ice, then "x2" fire.
		for(;counted_element_types<total_element_types;counted_element_types++)
		{
			Transform ele = Instantiate(element_prefab);
			
			Image img = ele.GetComponentInChildren<Image>();
			
			TextMeshProUGUI txt = ele.GetComponentInChildren<TextMeshProUGUI>();
			
			if(ice_count>0)
			{
				img.sprite = e_ice;
				txt.text = "x" + ice_count;
				ice_count = 0;
			}
			else if(fire_count>0)
			{
				img.sprite = e_fire;
				txt.text =  "x" + fire_count;
				fire_count = 0;
			}			
			else if(lightning_count>0)
			{
				img.sprite = e_lightn;
				txt.text =  "x" + lightning_count;
				lightning_count = 0;
			}			
			else if(none_count>0)
			{
				img.sprite = e_none;
				txt.text =  "x" + none_count;
				none_count = 0;
			}			
			else
			{
				img.sprite = e_poison;
				txt.text =  "x" + poison_count;
				poison_count = 0;
			}
			
			
			ele.SetParent(element_group_object.transform);
			
		}
		
		// Objectives are parsed on demand when the level has none yet.
		if(TELROZOLevel.CurrentLevelInfo.LevelObjectivesCount==0)
		{
			TELROZOLevel.ParseLevel();
		}
		
		int g_cnt=0;
		
		// With several goals the first offset is count × 60 − half the container height − 15,
		// dropping 60 per goal; 3 goals in a 200-high container give 65, 5, −55. A single goal
		// gets no offset.
		float stagger = TELROZOLevel.CurrentLevelInfo.objectives.Count>1?(TELROZOLevel.CurrentLevelInfo.objectives.Count * 60) - (goal_element_object.sizeDelta.y/2) - 15 : 0;
		
		foreach(TELROZOLevelObjectives lgo in TELROZOLevel.CurrentLevelInfo.objectives)
		{
			GoalPreview g = GoalPreview.SpawnInstance();
			
			g.transform.SetParent(goal_element_object.transform,false);
			
			g.SetIcon(lgo.objective,lgo.i_param,lgo.s_param,g_cnt);
			
			if(TELROZOLevel.CurrentLevelInfo.objectives.Count>1)
			{
				// Offset is added to the world position after parenting without keeping world
				// position.
				g.transform.position+=new Vector3(0,stagger,0);
				
				stagger-=60;
			}
			
			g_cnt++;
			
		}
		


		fader.FadeOut();
		parchment_animator.SlideIn();
		
		weapon_select.SetActive(Inventory.Weapons.Keys.Length>2);
		
	}
	
	public void RegisterBackButton()
	{
		TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
	}
	
	public void UnregisterBackButton()
	{
		if(null!=TELROZOEvents.Instance)
			TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
	}	
	
	public void BackButtonResponse()
	{
		// The handler stays registered, but back presses while another screen has focus are
		// ignored.
		if(BackButtonScanner.current_focus == Focus)
		{
			CloseLevelSelect();
		}
	}	
	
}
