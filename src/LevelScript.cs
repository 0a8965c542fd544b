/*
 * Builds, saves and scrolls a level made of equal-width segments. Awake fills two pools of
 * platforms, walls and objects, then loads or generates the layout, which is kept in PlayerPrefs
 * under LevelData. On the Start state, setupLevel places segments 0 and 1. During Play,
 * FixedUpdate moves the level left and, each time a segment width has passed, builds the next
 * segment into the other pool, so at most two segments are populated at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelScript : MonoBehaviour {

	/// <summary>
	/// Negative so that speedDelta moves the level left while currentX, the distance covered in the
	/// current segment, grows.
	/// </summary>
	private float speedFactor = -0.008f;

	public float segmentWidth;
	public float jumpGapWidth;
	public float platformHeight;

	public float[] objectXPos;

	public GameObject platformPrefab;
	public GameObject[] objectPrefabs;

	private List<LevelSegment> levelSegments;

	public float speed;
	public bool isMoving;

	public GameObject levelCaption;

	private	Vector3	initPosition = new Vector3(0, -1000, 0);

	private float currentSegment;
	private float currentX;

	private bool createLevelDone;
	private bool doSetupLevel;

	private	int	cacheId = 1;
	/// <summary>
	/// Two pools used in turn by buildSegment; each holds two platforms, three walls and one
	/// instance of every other prefab, keyed platformN, wallN and objectN.
	/// </summary>
	private	Dictionary<string, GameObject>[] goCache = new Dictionary<string, GameObject>[2];

	// Init
	private void Awake () {
		EventDispatcher.GameStateChangedEvent += new GameStateEventHandler(gameStateChanged);

		initPosition = transform.localPosition;

		buildCache();
	}

	private void OnDestroy() {
		EventDispatcher.GameStateChangedEvent -= new GameStateEventHandler(gameStateChanged);
	}

	private void FixedUpdate() {
		if(!isMoving || speed == 0) {
			return;
		}

		// With speed 10 the level moves 0.08 per fixed step; if segmentWidth were 3.9, the next
		// segment is built on the 49th step (3.92) and currentX restarts at 0, dropping the
		// overshoot.
		float speedDelta = speedFactor*speed;
		currentX -= speedDelta;
		if(currentX > segmentWidth) {
			currentSegment ++;
			buildSegment(currentSegment);
			currentX = 0;
		}
		transform.Translate(new Vector3(speedDelta, 0, 0));
	}

	private void gameStateChanged(GameManager.GameState newGameState) {
		if(newGameState == GameManager.GameState.Play) {
			isMoving = true;
		} else {
			isMoving = false;
		}

		if(newGameState == GameManager.GameState.Start) {
			// createLevel may not have finished when Start arrives; doSetupLevel defers setupLevel
			// until it does.
			if(createLevelDone) {
				setupLevel();
			} else {
				doSetupLevel = true;
			}
		}
	}

	/// <summary>
	/// Passing -1 resumes the saved level: with no saved data it falls back to level 1 and
	/// generates it, otherwise it reuses the saved level number and segments. Any other level is
	/// generated fresh and overwrites the save.
	/// </summary>
	public void createLevel(int level) {
		bool doCreate = false;
		string[] levelStrings = new string[] {string.Empty};

		createLevelDone = false;

		string data = PlayerPrefs.GetString("LevelData", string.Empty);
		if(data == string.Empty) {
			if(level == -1) {
				GameManager.currentLevel = 1;
				level = 1;
			}
			doCreate = true;
		} else {
			levelStrings = data.Split('|');
			if(levelStrings.Length > 0) {
				int intLevel = int.Parse(levelStrings[0]);
				if(level == -1) {
					doCreate = false;
					level = intLevel;
				} else {
					doCreate = true;
				}
			} else {
				doCreate = true;
			}
		}

		GameManager.currentLevel = level;

		if(doCreate) {
			levelSegments = new List<LevelSegment>();

			LevelSegment ls0 = new LevelSegment();
			ls0.floorCount = 1;
			ls0.goodFloor = 1;
			ls0.objects = new List<int>();
			ls0.objects.Add(-1);
			ls0.objects.Add(-1);

			LevelSegment ls1 = new LevelSegment();
			LevelSegment ls2 = new LevelSegment();
			LevelSegment ls;

			ls1.floorCount = 1;
			ls1.goodFloor = 1;
			ls1.objects = new List<int>();
			ls1.objects.Add(-1);
			// The opening segment carries object 4 on level 1 and object 3 on level 2; from level
			// 3 on it carries object 3 only on multiples of levelsPerHelmet, such as 7 and 14.
			switch (level) {
				case 1:
					ls1.objects.Add(4);
					break;
				case 2:
					ls1.objects.Add(3);
					break;
				default:
					if((GameManager.currentLevel)%GameManager.levelsPerHelmet == 0) {
						ls1.objects.Add(3);
					} else {
						ls1.objects.Add(-1);
					}
					break;
			}

			ls2.floorCount = 1;
			ls2.goodFloor = 1;
			ls2.objects = new List<int>();
			ls2.objects.Add(-1);
			ls2.objects.Add(0);

			if(level == 1) {
				LevelSegment ls3 = new LevelSegment();
				ls3.floorCount = 1;
				ls3.goodFloor = 1;
				ls3.objects = new List<int>();
				ls3.objects.Add(2);
				ls3.objects.Add(-1);

				levelSegments.Add(ls0);
				levelSegments.Add(ls1);
				levelSegments.Add(ls0);
				levelSegments.Add(ls3);
				levelSegments.Add(ls0);
				levelSegments.Add(ls2);
			} else {
				levelSegments.Add(ls1);
				int goodFloor = 1;

				// Adds one random segment per level number between ls1 and ls2, so level 5 has 7
				// segments. Random.Range excludes its int maximum, and the good floor moves at
				// most one floor per segment: from floor 1 it is 1 or 2, from floor 3 it is 2 or
				// 3.
				for(int i = 2; i < level+2; i++) {
					ls = new LevelSegment();
					switch (goodFloor) {
						case 1: // from first floor
							ls.floorCount = 2;
							ls.goodFloor = UnityEngine.Random.Range(1, 3);
							break;
						case 2: // from second floor
							ls.floorCount = UnityEngine.Random.Range(2, 4);
							ls.goodFloor = UnityEngine.Random.Range(1, ls.floorCount + 1);
							break;
						case 3: // from third floor
							ls.floorCount = 3;
							ls.goodFloor = UnityEngine.Random.Range(2, 4);
							break;
					}

					goodFloor = ls.goodFloor;

					ls.objects = new List<int>();
					// Half the segments get a random object, index 4 up to the last prefab, in
					// their first slot; the second slot stays empty.
					if(UnityEngine.Random.Range(0, 2) == 1) {
						ls.objects.Add(UnityEngine.Random.Range(4, objectPrefabs.Length));
					} else {
						ls.objects.Add(-1);
					}
					ls.objects.Add(-1);

					levelSegments.Add(ls);
				}

				levelSegments.Add(ls2);
			}

			// Saved as level| then floorCount;goodFloor;first;second| per segment, so level 2
			// starts 2|1;1;-1;3|; the trailing '|' leaves an empty last piece that the loader
			// skips.
			data = level.ToString() + "|";
			foreach(LevelSegment levelSegment in levelSegments) {
				data += levelSegment.floorCount.ToString() + ";" + levelSegment.goodFloor.ToString() + ";" + levelSegment.objects[0].ToString() + ";" + levelSegment.objects[1].ToString() + "|";
			}

			PlayerPrefs.SetString("LevelData", data);
			PlayerPrefs.Save();
		} else {
			levelSegments = new List<LevelSegment>();
			LevelSegment ls = new LevelSegment();

			// Index 0 is the level number, so parsing starts at 1, and pieces with fewer than two
			// fields are skipped.
			for(int i = 1; i < levelStrings.Length; i++) {
				string[] vals = levelStrings[i].Split(';');

				if(vals.Length > 1) {
					ls = new LevelSegment();
					ls.floorCount = int.Parse(vals[0]);
					ls.goodFloor = int.Parse(vals[1]);
					ls.objects = new List<int>();
					ls.objects.Add(int.Parse(vals[2]));
					ls.objects.Add(int.Parse(vals[3]));

					levelSegments.Add(ls);
				}
			}
		}

		GC.Collect();

		createLevelDone = true;

		if(doSetupLevel) {
			doSetupLevel = false;
			setupLevel();
		}
	}

	private void setupLevel() {
		levelCaption.guiText.text = GameManager.GetText("Level").ToUpper() + " " + GameManager.currentLevel.ToString();

		// currentSegment starts at 1, so FixedUpdate's first crossing builds segment 2 into
		// segment 0's pool.
		buildSegment(0);
		buildSegment(1);
		currentSegment = 1;
		currentX = 0;

		transform.localPosition = initPosition;
	}

	/// <summary>
	/// Does nothing past the last segment. It switches pools first, so segment 0 lands in pool 0,
	/// segment 1 in pool 1 and segment 2 back in pool 0, and initSegment parks that pool's previous
	/// contents before they are placed again.
	/// </summary>
	public void buildSegment(float segmentId) {
		if(segmentId > (levelSegments.Count - 1)) {
			return;
		}

		Vector3 segmentPosition = Vector3.zero;

		if(cacheId == 0) {
			cacheId = 1;
		} else {
			cacheId = 0;
		}

		initSegment();

		LevelSegment ls = levelSegments[(int)segmentId];
		int platformCount = 0;

		// Floor 1 takes no platform; floors 2 and 3 use platform0 and platform1 at
		// (floor-1)*platformHeight-0.15, which is why segments have at most three floors.
		for(int fc = 2; fc < (ls.floorCount+1); fc ++) {
			segmentPosition.x = segmentId*segmentWidth;
			segmentPosition.y = (fc-1)*platformHeight;
			segmentPosition.y -= 0.15f;

			goCache[cacheId]["platform" + platformCount].transform.localPosition = segmentPosition;
			platformCount ++;
		}

		int wallCount = 0;
		// Every floor but goodFloor gets a wall; floor 2 of a two-floor segment and floor 3 get a
		// second wall 1.72 higher, linked as a pair through otherWallObject. Generated layouts
		// need at most three walls: three floors with good floor 2 use one on floor 1 and two on
		// floor 3.
		for(int fc = 1; fc < (ls.floorCount+1); fc++){
			if(fc != ls.goodFloor) {
				segmentPosition = objectPrefabs[1].transform.localPosition;
				segmentPosition.y += ((fc-1)*platformHeight);
				segmentPosition.x = segmentId*segmentWidth + objectXPos[1];
				goCache[cacheId]["wall" + wallCount].transform.localPosition = segmentPosition;
				wallCount ++;

				if((fc == 2 && ls.floorCount == 2) || (fc == 3)) {
					segmentPosition.y += 1.72f;
					goCache[cacheId]["wall" + wallCount].transform.localPosition = segmentPosition;
					wallCount ++;

					goCache[cacheId]["wall" + (wallCount-2)].GetComponentInChildren<WallScript>().otherWallObject = goCache[cacheId]["wall" + (wallCount-1)];
					goCache[cacheId]["wall" + (wallCount-1)].GetComponentInChildren<WallScript>().otherWallObject = goCache[cacheId]["wall" + (wallCount-2)];
				}
			}
		}

		for(int i = 0; i < ls.objects.Count; i ++) {
			int obId = ls.objects[i];

			if(obId != -1) {	// if the object is not empty
				segmentPosition = objectPrefabs[obId].transform.localPosition;

				// Object 0 keeps its prefab height; the others are lifted to the good floor.
				if(obId > 0) {
					segmentPosition.y += (ls.goodFloor-1)*platformHeight;
				}

				// Only segment 0 uses the per-slot objectXPos; elsewhere objects sit at the
				// segment's start, every one is shifted 0.25 right, and object 3 also goes 0.5 up.
				if(segmentId == 0 && obId != 1) {
					segmentPosition.x = segmentId*segmentWidth + objectXPos[i];
				} else {
					segmentPosition.x = segmentId*segmentWidth;
				}
				segmentPosition.x += 0.25f;
				if(obId == 3) {
					segmentPosition.y += 0.5f;
				}

				goCache[cacheId]["object" + obId].transform.localPosition = segmentPosition;
			}
		}
	}

	private	void initSegment() {
		foreach(string id in goCache[cacheId].Keys) {
			goCache[cacheId][id].transform.localPosition = initPos;
		}
	}

	public void resetLevel() {
		transform.localPosition = initPosition;
	}

	private	Vector3 initPos = new Vector3(0, -1000, 0);

	private	void buildCache() {
		for(int i = 0; i < 2; i ++) {
			goCache[i] = new Dictionary<string, GameObject>();

			GameObject go = new GameObject();
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.name = "cache" + i;

			for(int j = 0; j < 2; j ++) {
				GameObject child = (GameObject)Instantiate(platformPrefab);
				child.name = "platform" + j ;
				child.transform.parent = go.transform;
				child.transform.localPosition = initPos;

				goCache[i].Add("platform" + j, child);
			}

			for(int j = 0; j < objectPrefabs.Length; j ++) {
				// The prefab named 1_Wall is instanced three times as wall0 to wall2 rather than
				// as objectN.
				if(objectPrefabs[j].name == "1_Wall") {
					for(int k = 0; k < 3; k ++) {
						GameObject child = (GameObject)Instantiate(objectPrefabs[j]);
						child.name = "wall" + k;
						child.transform.parent = go.transform;
						child.transform.localPosition = initPos;

						goCache[i].Add("wall" + k, child);
					}
				} else {
					GameObject child = (GameObject)Instantiate(objectPrefabs[j]);
					child.name = "object" + j;
					child.transform.parent = go.transform;
					child.transform.localPosition = initPos;

					goCache[i].Add("object" + j, child);
				}
			}
		}

		// The layout is loaded or generated here, during Awake, once both pools exist.
		createLevel(-1);
	}
}

public class LevelSegment {
	/// <summary>
	/// Floors in the segment, 1 to 3 as generated; goodFloor is the floor left without a wall, and
	/// objects has two slots of prefab indices, with -1 for empty.
	/// </summary>
	public int floorCount;
	public int goodFloor;
	public List<int> objects;
}
