using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using IxlaVel.Gaming.Engine;

/// <summary>
/// The level grid: pairs of numbered tiles to match, the help levels, the timed pool and the
/// congratulation screen after the last level.
/// </summary>
public class GamePlayScripts : MonoBehaviour
{
	public static GamePlayScripts Instance;

	public bool TouchFlag;
	public GameObject Help_ForTimerObj;
	public List<int> TimeModeLevelNo = new List<int>();
	public List<int> TimeModeLevelNoIn = new List<int>();

	private List<GameObject> tiles = new List<GameObject>();
	private GameObject selectedTile;
	private float helpForTimerTime;
	private Color tileColor = new Color(1, 1, 1), selectedColor = new Color(1, 0.8f, 0.2f);

	void Awake()
	{
		Instance = this;
		// The timed mode draws from every level unless the scene names its own.
		if (TimeModeLevelNo.Count == 0)
		{
			for (int i = 1; i <= 60; i++)
			{
				TimeModeLevelNo.Add(i);
			}
		}
		TimeModeLevelNoIn = new List<int>(TimeModeLevelNo);
	}

	/// <summary>
	/// Builds the grid of a level: 2 + levelIndex / 5 pairs, 12 at most, shuffled, four tiles to a
	/// row under the game screen. Each tile's child text shows the number of its pair.
	/// </summary>
	public IEnumerator CreateGridFunc(int levelIndex)
	{
		int pairs = Mathf.Min(2 + levelIndex / 5, 12);
		List<int> numbers = new List<int>();
		for (int i = 1; i <= pairs; i++)
		{
			numbers.Add(i);
			numbers.Add(i);
		}
		selectedTile = null;
		for (int i = 0; i < numbers.Count; i++)
		{
			int other = Random.Range(i, numbers.Count);
			int number = numbers[other];
			numbers[other] = numbers[i];

			GameObject tile = GameObject.CreatePrimitive(PrimitiveType.Cube);
			tile.name = "Tile_" + i;
			tile.transform.parent = ButtonScript.instance.GamePlayScreen.transform;
			tile.transform.localPosition = new Vector3((i % 4 - 1.5f) * 2, 5 - (i / 4) * 2, 0);
			tile.transform.localScale = new Vector3(1.6f, 1.6f, 1);

			GameObject text = new GameObject(tile.name + "_Text");
			text.transform.parent = tile.transform;
			text.AddComponent<TextMesh>().text = number.ToString();
			tiles.Add(tile);
		}
		yield break;
	}

	/// <summary>
	/// Destroys, once the delay is over, the tiles that stood when it was called.
	/// </summary>
	public IEnumerator RemoveGeneratedObjsFunc(float delay)
	{
		List<GameObject> oldTiles = new List<GameObject>(tiles);
		yield return new WaitForSeconds(delay);
		foreach (GameObject tile in oldTiles)
		{
			tiles.Remove(tile);
			Destroy(tile);
		}
	}

	/// <summary>
	/// Shows the message that the timed mode opens after the help levels, for two seconds from the
	/// last call.
	/// </summary>
	public void ResetHelp_ForTimerObjShowFunc()
	{
		Help_ForTimerObj.SetActive(true);
		helpForTimerTime = 2;
	}

	void Update()
	{
		if (helpForTimerTime > 0)
		{
			helpForTimerTime -= Time.deltaTime;
			if (helpForTimerTime <= 0)
			{
				Help_ForTimerObj.SetActive(false);
			}
		}

		if (!Input.GetMouseButtonDown(0))
		{
			return;
		}
		Camera camera = ButtonScript.instance.UICamera;
		RaycastHit hit;
		if (!Physics.Raycast(camera.ScreenToWorldPoint(Input.mousePosition), camera.transform.TransformDirection(Vector3.forward), out hit, 100f))
		{
			return;
		}
		GameObject hitObj = hit.transform.gameObject;

		if (GameEngine.CurrentLayer == "LevelCongraScreen" && hitObj == ButtonScript.instance.CongratulationScreen)
		{
			ButtonScript.instance.GamePlayLevelsFlag = false;
			ButtonScript.instance.GamePlayTimerFlag = false;
			PlayerPrefs.SetString("Mode", string.Empty);
			ButtonScript.instance.StartCoroutine(ButtonScript.instance.MainMenuFunc(null));
		}
		else if (TouchFlag && (GameEngine.CurrentLayer == "GamePlayScreen" || GameEngine.CurrentLayer == "Help_CheckStepScreen") && tiles.Contains(hitObj))
		{
			TileTapped(hitObj);
		}
	}

	/// <summary>
	/// The first tap selects a tile; a tap on another tile of the same number removes both, and one
	/// of another number moves the selection there.
	/// </summary>
	void TileTapped(GameObject tile)
	{
		if (selectedTile != null && selectedTile != tile && TileNumber(selectedTile) == TileNumber(tile))
		{
			tiles.Remove(selectedTile);
			tiles.Remove(tile);
			Destroy(selectedTile);
			Destroy(tile);
			selectedTile = null;
			if (tiles.Count == 0)
			{
				LevelSolved();
			}
			return;
		}
		if (selectedTile != null)
		{
			selectedTile.GetComponent<Renderer>().material.color = tileColor;
		}
		selectedTile = tile;
		tile.GetComponent<Renderer>().material.color = selectedColor;
	}

	string TileNumber(GameObject tile)
	{
		return tile.transform.GetChild(0).GetComponent<TextMesh>().text;
	}

	void LevelSolved()
	{
		ButtonScript game = ButtonScript.instance;
		TouchFlag = false;
		if (PlayerPrefs.GetInt("HelpLevels") <= 2)
		{
			PlayerPrefs.SetInt("HelpLevels", PlayerPrefs.GetInt("HelpLevels") + 1);
		}
		if (PlayerPrefs.GetString("Mode") == "Timed" || game.LevelsNo < 60)
		{
			game.StartCoroutine(game.GP_SkiplevelFunc(null, 0.5f, "Next"));
		}
		else
		{
			game.StartCoroutine(game.GP_LevelCongraFunc());
			game.CS_LevelsText.text = "All 60 levels done!";
			game.CongratulationScreen.SetActive(true);
			game.inScreen(game.CongratulationScreen, "LevelCongraScreen");
		}
	}
}
