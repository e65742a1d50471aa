using UnityEngine;

/// <summary>
/// A short message on the screen: SetText shows it on this object's label, and the toast removes
/// itself a few seconds after it starts.
/// </summary>
public class Toast : MonoBehaviour {
	
	private void Start () {
		Destroy (gameObject, 3f);
	}
	
	public void SetText (string message)
	{
		GetComponent<UILabel> ().text = message;
	}
}
