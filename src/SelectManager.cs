/*
 * The same wrap-around item carousel and container switching as Select, with no link to Game2.
 * Awake skips the first activation when items is empty, but switching still needs at least one
 * item.
 */
using UnityEngine;

public class SelectManager : MonoBehaviour {
	public static SelectManager Instance;
	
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
		if (items.Length > 0) {
			items [0].SetActive (true);
		}
	}
	
	private void Start () {
		// Starts on the selection screen with the game container hidden.
		ShowSelect ();
	}
	
	private void Update () {
	}
	
	public void SwitchLeft ()
	{
		prevIndex = levelIndex;
		// maxIndex is Length - 1, so going left from 0 lands on the last item.
		if (levelIndex == 0) {
			levelIndex = maxIndex;
		} else { 
			levelIndex--;
		}

		items [prevIndex].SetActive (false);
		items [levelIndex].SetActive (true);
	}
	
	public void SwitchRight ()
	{
		prevIndex = levelIndex;
		items [levelIndex].SetActive (false);
		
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
}
