/*
 * Recycles obstacle lines. When a line tagged "obstacle" enters this object's 2D trigger, it moves
 * up to the next slot, gets a newly rolled debuff, has its children repositioned and recoloured,
 * and may have one of six pooled diamond objects attached as a death wall. UpdateDebuffChances
 * sets per-wave thresholds before each MakeARoll. A pity counter and a per-wave cap shape how
 * often debuffs appear. Indices of activated diamonds are queued so DisableDeathWallEffect can
 * drop the oldest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class ForwardObstacles : MonoBehaviour
{
	/// <summary>
	/// Y of the most recently placed line; each recycle adds the line distance to it, so lines
	/// stack upward from obstacleLines[5].
	/// </summary>
	float lastObstaclePos;
	float endOfTheScreenWorldPoint;   

	enum DebuffList
	{
		EasyDeathWall,
		DeathWall,
		DareDevil,
		SeekNDestroy

	}
	
	float[] obstacleXLocs = new float[5];
	public GameObject[] diamonds = new GameObject[6];
	/// <summary>
	/// Next diamond to hand out; it wraps from 6 back to 0, so the pool is reused as a ring.
	/// </summary>
	int diamondsIndex = 0;
	public ObstacleBehaviour obsScript;
	/// <summary>
	/// FIFO of diamond indices in activation order; DisableDeathWallEffect removes from the front.
	/// </summary>
	List<int> activatedDeathWallEffects = new List<int>();
	/// <summary>
	/// Debuffs rolled since the last ResetLastObstaclePos or WaveChanged, checked against the
	/// per-wave caps in MakeARoll.
	/// </summary>
	int debuffCounter = 0;
	/// <summary>
	/// Pity bonus added to debuffChance after missed rolls; cleared on the next hit.
	/// </summary>
	int debuffModifier = 0;

	/// <summary>
	/// Chance of any debuff, compared with a 0..100 roll. The fields after it are cumulative upper
	/// bounds on a 1..100 roll, checked in declaration order. These defaults are overwritten on the
	/// first trigger.
	/// </summary>
	int debuffChance = 15;
	int deathWallChance = 15;
	int easyDWChance = 10;
	int dareDevilChance = 15;
	int seekNDestroyChance = 15;
	int dwSndChance = 15;
	int dwDdChance = 15;

	void Start()
	{
		//store the pos of the lowest puzzle line and set the first obstacle close to it.
		lastObstaclePos = StartupSetup.Instance.obstacleLines[5].transform.position.y;
	   
		Vector3 screenVal = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0));
		endOfTheScreenWorldPoint = screenVal.x;

		obstacleXLocs[0] = endOfTheScreenWorldPoint * -0.8f;
		obstacleXLocs[1] = endOfTheScreenWorldPoint * -0.4f;
		obstacleXLocs[2] = 0;
		obstacleXLocs[3] = endOfTheScreenWorldPoint * 0.4f;
		obstacleXLocs[4] = endOfTheScreenWorldPoint * 0.8f;
	}

	// === Functions ===

	public void ResetLastObstaclePos()
	{
		lastObstaclePos = StartupSetup.Instance.obstacleLines[5].transform.position.y;
		debuffCounter = 0;
	}

	void ActivateDiamonds(GameObject obsLine)
	{
		// The line's DebuffControl keeps a reference to the diamond it now carries.
		DebuffControl debuffScript = obsLine.GetComponent<DebuffControl>();
		debuffScript.deathWalls = diamonds[diamondsIndex];
		diamonds[diamondsIndex].SetActive(true);

		SpriteRenderer[] sprites = obsLine.GetComponentsInChildren<SpriteRenderer>();
		SpriteRenderer[] diaSprites = diamonds[diamondsIndex].GetComponentsInChildren<SpriteRenderer>();

		// Pairs sprites by index, so the diamond needs at least as many sprite children as the
		// line, and at least ten because index 9 is used below.
		for (int i = 0; i < sprites.Length; i++)
		{
			diaSprites[i].color = sprites[i].color;           
			diaSprites[i].transform.position = new Vector3(sprites[i].transform.position.x, diaSprites[i].transform.position.y, diaSprites[i].transform.position.z);//keep the Z pos for the diamonds       
		}      

		diaSprites[9].color = new Color(diaSprites[9].color.r, diaSprites[9].color.g, diaSprites[9].color.b, 0.21960784f);

		// Runs after the children are placed, moving the whole diamond to x 0 at the line's
		// height.
		diamonds[diamondsIndex].transform.position = new Vector3(0, obsLine.transform.position.y, 0); //main diamond     
	}

	public void ColorizeDiamonds()
	{
		for (int j = 0; j < diamonds.Length; j++)
		{
			if (diamonds[j].activeSelf)
			{
				for (int i = 0; i < StartupSetup.Instance.obstacleLines.Length; i++)
				{
					// Vector3 == allows a small tolerance. The diamond root sits at x 0 and z 0,
					// so only a line at that x and z can match.
					if (diamonds[j].transform.position == StartupSetup.Instance.obstacleLines[i].transform.position)
					{
						SpriteRenderer[] sprites = StartupSetup.Instance.obstacleLines[i].GetComponentsInChildren<SpriteRenderer>();
						SpriteRenderer[] diaSprites = diamonds[j].GetComponentsInChildren<SpriteRenderer>();

						for (int k = 0; k < sprites.Length; k++)
						{
							// Recolours an active diamond to match its line's current colours
							// without changing the diamond's per-sprite transparency.
							diaSprites[k].color = new Color(sprites[k].color.r, sprites[k].color.g, sprites[k].color.b, diaSprites[k].color.a);//keep their alphas.
						}
					}
				}
			}
		}
	}

	void UpdateDebuffChances(StartupSetup.Wave curWave)
	{
		switch (curWave)
		{
			case StartupSetup.Wave.One:
				// Wave One: the first threshold is 100, so every debuff that fires is an easy
				// death wall.
				ChangeDebuffChances(20, 100, 0, 0, 0, 0, 0);
				break;
			case StartupSetup.Wave.Two:
				ChangeDebuffChances(21, 25, 70, 100, 0, 0, 0);
				break;
			case StartupSetup.Wave.Three:
				// Wave Three thresholds: 1–20 gives an easy death wall, 21–50 a death wall, 51–80
				// dare devil. Because both 0 thresholds fail, 81–100 falls through to death wall
				// plus dare devil.
				ChangeDebuffChances(22, 20, 50, 80, 0, 0, 100);
				break;
			case StartupSetup.Wave.Four:
				ChangeDebuffChances(23, 15, 35, 55, 75, 85, 100);
				break;
			case StartupSetup.Wave.Five:
			if (StartupSetup.Instance.fifthWaveStage == 5)
				{
					ChangeDebuffChances(50, 8, 28, 48, 68, 84, 100);
				}
				if (StartupSetup.Instance.fifthWaveStage == 4)
				{
					ChangeDebuffChances(51, 6, 26, 46, 66, 83, 100);
				}
				if (StartupSetup.Instance.fifthWaveStage == 3)
				{
					ChangeDebuffChances(52, 4, 24, 44, 64, 82, 100);
				}
				if (StartupSetup.Instance.fifthWaveStage == 2)
				{
					ChangeDebuffChances(53, 2, 22, 42, 62, 81, 100);
				}
				if (StartupSetup.Instance.fifthWaveStage == 1)
				{
					// At fifth-wave stage 1 the easy death wall threshold is 0, and a 1..100 roll
					// can never be ≤ 0, so that debuff is never picked.
					ChangeDebuffChances(55, 0, 20, 40, 60, 80, 100);
				}
				if (StartupSetup.Instance.fifthWaveStage < 1)
				{
					// Below stage 1, the debuff chance rises by 1 on every recycled line, because
					// this runs on each trigger.
					ChangeDebuffChances(debuffChance + 1, 0, 20, 40, 60, 80, 100);
				}
				break;
			default:
				// Other waves change only the death wall bound and keep every other threshold as
				// it was.
				deathWallChance = 20;
				break;
		}
	}

	void ChangeDebuffChances(int _debuffChance, int _edwChance, int _dwChance, int _ddChance, int sndChance, int _dwSndChance, int _dwDdChance)
	{
		debuffChance = _debuffChance;
		easyDWChance = _edwChance;
		deathWallChance = _dwChance;
		dareDevilChance = _ddChance;
		seekNDestroyChance = sndChance;

		dwSndChance = _dwSndChance;
		dwDdChance = _dwDdChance;

   }

	DebuffControl MakeARoll(DebuffControl _debuffScript)
	{
		// Both arguments are ints, so this is the int overload, which returns 0..100 inclusive.
		float roll = UnityEngine.Random.Range(0, 101);
		// The cap on debuffs per wave is a third of WaveChangeNumber, using integer division. The
		// fifth wave ignores this cap.
		int maxPatternLimit = StartupSetup.Instance.WaveChangeNumber() / 3;
		int increasedDebuffLimit = StartupSetup.Instance.WaveChangeNumber() / 5;

		if (roll <= debuffChance + debuffModifier && !StartupSetup.Instance.tutorialEnabled && StartupSetup.Instance.IsPlaying() && (debuffCounter < maxPatternLimit || StartupSetup.Instance.IsFifthWave()))
		{
			debuffModifier = 0;
			debuffCounter += 1;
		   
			// A second, independent roll from 1..100 picks the debuff type against the cumulative
			// bounds.
			float _roll = UnityEngine.Random.Range(1, 101);//used for the debuff type
			if (_roll <= easyDWChance)
			{				  
				_debuffScript.ActivateEDeathWall();
			}
			else if (_roll <= deathWallChance)
			{
				_debuffScript.ActivateDeathWall();
			}
			else if (_roll <= dareDevilChance)
			{
				_debuffScript.ActivateDareDevil();
			}
			else if (_roll <= seekNDestroyChance)
			{
				_debuffScript.ActivateSeekNDestroy();
			}
			else if (_roll <= dwSndChance)
			{
				_debuffScript.ActivateDeathWall();
				_debuffScript.ActivateSeekNDestroy();
			}
			else if (_roll <= dwDdChance)
			{
				_debuffScript.ActivateDeathWall();
				_debuffScript.ActivateDareDevil();
			}
		}
		else
		{
			// Grows the pity bonus only on a real miss. Hits blocked by tutorial, play state or
			// the cap land in this branch too, but fail the first test. The growth stops once
			// debuffCounter reaches WaveChangeNumber / 5.
			if (roll > debuffChance + debuffModifier && debuffCounter < increasedDebuffLimit && !StartupSetup.Instance.tutorialEnabled && StartupSetup.Instance.IsPlaying())
			{
				debuffModifier += 5;
			}
		}

		return _debuffScript;
	}
	public void WaveChanged()
	{
		debuffCounter = 0;
	}

	// === Events ===

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag == "obstacle")
		{
			UpdateDebuffChances(StartupSetup.Instance.wave);

			// Thresholds are refreshed before the roll so any wave or stage change applies to this
			// line.
			lastObstaclePos += StartupSetup.Instance.GetObstacleLineDistance();
			col.gameObject.transform.position = new Vector3(col.gameObject.transform.position.x, lastObstaclePos, col.gameObject.transform.position.z);

			// Unity puts the parent's own Transform first in this array, so the line's children
			// start at index 1.
			Transform[] childTransforms = col.gameObject.GetComponentsInChildren<Transform>();

			DebuffControl debuffScript = col.gameObject.GetComponent<DebuffControl>();
			debuffScript.DisableAllDebuffs();
			debuffScript = MakeARoll(debuffScript);

			Color[] colorTable = new Color[StartupSetup.Instance.obstacleXLocsG.Length];
		  
			// A shuffled table order gives each child a different colour collection, as long as
			// there are at most nine children.
			int[] arr = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
			StartupSetup.Instance.Shuffle(arr);
			//For E.D.W.
			int easyDeathWallTable = UnityEngine.Random.Range(0, arr.Length);

			for (int i = 0; i < StartupSetup.Instance.obstacleXLocsG.Length; i++)
			{
				childTransforms[i + 1].position = new Vector3(StartupSetup.Instance.obstacleXLocsG[i], lastObstaclePos, 0);
				SpriteRenderer rend = childTransforms[i + 1].GetComponent<SpriteRenderer>();
				BoxCollider2D tempCol = childTransforms[i + 1].GetComponent<BoxCollider2D>();
				tempCol.enabled = true;
				rend.enabled = true;

				if (StartupSetup.Instance.IsInMenu())
				{
					colorTable = StartupSetup.Instance.colorCollectionBlack; // Menu line also has a collection now.
				}
				else
				{
					if (StartupSetup.Instance.IsPlaying() && debuffScript.IsEDeathWallActivated())
					{
						colorTable = StartupSetup.Instance.GetAColorTable(easyDeathWallTable);
						rend.color = colorTable[0]; //take the first color of this collection as it should be there.
					}
					else if (StartupSetup.Instance.IsPlaying() && !debuffScript.IsEDeathWallActivated() && !debuffScript.IsSeekNDestroyActivated())
					{
						colorTable = StartupSetup.Instance.GetAColorTable(arr[i]);
						rend.color = colorTable[UnityEngine.Random.Range(0, colorTable.Length)];
					}
					else if (StartupSetup.Instance.IsPlaying() && debuffScript.IsSeekNDestroyActivated())
					{
						colorTable = StartupSetup.Instance.GetAColorTable(arr[i]);
						rend.color = colorTable[UnityEngine.Random.Range(0, colorTable.Length)];
						// Seek-and-destroy lines keep their colour but become almost transparent.
						rend.color = new Color(rend.color.r, rend.color.g, rend.color.b, 15.0f / 255.0f);
					}
				}
			}           

			// During the tutorial, lines recycled while countToNextWave is 10, 9 or 8 always
			// become death walls, even past the six-wall limit.
			if (StartupSetup.Instance.tutorialEnabled && (StartupSetup.Instance.countToNextWave == 10 || StartupSetup.Instance.countToNextWave == 9 || StartupSetup.Instance.countToNextWave == 8))
			{
				obsScript.curDeathWallCount += 1;
				debuffScript.ActivateDeathWall();
				ActivateDiamonds(col.gameObject);
				activatedDeathWallEffects.Add(diamondsIndex);
				diamondsIndex += 1;
				if (diamondsIndex == 6)
				{
					diamondsIndex = 0;
				}
			}
			else
			{               
				// An easy death wall also calls ActivateDeathWall here, and it gets a diamond like
				// a normal one.
				if (debuffScript.IsDeathWallActivated() || debuffScript.IsEDeathWallActivated())
				{                   
					// Only six death walls can be active at once, which matches the six pooled
					// diamonds.
					if (!StartupSetup.Instance.IsInMenu() && obsScript.curDeathWallCount < 6 && !StartupSetup.Instance.tutorialEnabled)
					{
						obsScript.curDeathWallCount += 1;
						debuffScript.ActivateDeathWall();
						ActivateDiamonds(col.gameObject);
						activatedDeathWallEffects.Add(diamondsIndex);
						diamondsIndex += 1;
						if (diamondsIndex == 6)
						{
							diamondsIndex = 0;
						}
					}
				}
			}
		}
		// A bonus pickup reaching this trigger ends the bonus-active state on obsScript.
		if (col.gameObject.name == "bns_invulnerability")
		{
			obsScript.isBonusActive = false;
		}
		else if (col.gameObject.name == "bns_timeslow")
		{
			obsScript.isBonusActive = false;
		}
	}

	// === Functions ===
	public void DisableDeathWallEffect()
	{
		if (activatedDeathWallEffects.Count > 0)
		{
			// Removes only the oldest queued index; the diamond object itself stays active.
			activatedDeathWallEffects.RemoveAt(0);
		}
	}

	public void ResetDeathWallEffect()
	{
		for (int i = 0; i < diamonds.Length; i++)
		{
			// Hides every pooled diamond and empties the queue. diamondsIndex is left as it is.
			diamonds[i].SetActive(false);
		}
		activatedDeathWallEffects.Clear();
	}

	List<Color> PrepareTempColorList()
	{
		List<Color> tempColTable = new List<Color>();
		// The new list holds the green collection's colours, so changes to the list do not affect
		// that collection.
		tempColTable.AddRange(StartupSetup.Instance.colorCollectionGreen);

		return tempColTable;
	}   
  
}
