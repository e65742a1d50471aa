/*
 * A carousel that shows one of items at a time and switches between a selection container and the
 * game container. SwitchLeft and SwitchRight wrap around at both ends. Load passes the current
 * index to Game2.Open before showing the game. Awake needs at least one item, since it activates
 * items[0].
 */
using UnityEngine;


public class Select : MonoBehaviour {
	
	public static Select Instance;
	
	public GameObject selectContainer;
	public GameObject gameContainer;
	public GameObject[] items;
	private int levelIndex;
	private int maxIndex;
	private int prevIndex;
	
	private void Awake ()
	{
		Instance = this;
		
		maxIndex = items.Length - 1;
		items [0].SetActive (true);
	}
	
	private void Start () {
		ShowSelect ();
	}
	
	private void Update () {
	}
	
	public void SwitchLeft ()
	{
		prevIndex = levelIndex;
		if (levelIndex == 0) {
			// Wraps around: with three items, going left from 0 lands on 2.
			levelIndex = maxIndex;
		} else { 
			levelIndex--;
		}
		
		// Deactivate comes before activate, so with a single item that item stays active.
		items [prevIndex].SetActive (false);
		items [levelIndex].SetActive (true);
	}
	
	public void SwitchRight ()
	{
		prevIndex = levelIndex;
		items [levelIndex].SetActive (false);
		
		// Wraps around: going right from the last index returns to 0.
		if (levelIndex == maxIndex) {
			levelIndex = 0;
		} else { 
			levelIndex++;
		}
		
		items [prevIndex].SetActive (false);
		items [levelIndex].SetActive (true);
	}

	public void ShowSelect ()
	{
		
		selectContainer.SetActive (true);
		gameContainer.SetActive (false);
	}
	
	public void CloseSelect ()
	{
		selectContainer.SetActive (false);
		gameContainer.SetActive (true);
	}
		
	public void Load ()
	{
		Game2.Instance.Open (levelIndex);
		CloseSelect ();
	}
	
	#region Nav
	
	public void Close ()
	{
		// Returns to selection first, then tells Game2 to close.
		ShowSelect ();
		Game2.Instance.Close ();
	}
	
	#endregion
}
