// Stand-in for the NGUI widget library: the widgets that the scripts use, in the global namespace as
// NGUI's own. It draws nothing: each change a person would see is one console line.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	int _width, _height;
	Color _color = Color.white;
	public int width { get => _width; set => Set (ref _width, value, "width " + value); }
	public int height { get => _height; set => Set (ref _height, value, "height " + value); }
	public Color color { get => _color; set => Set (ref _color, value, "colour " + value); }
}

public class UI2DSprite : UIWidget
{
	Sprite _sprite;
	public Sprite sprite2D { get => _sprite; set => Set (ref _sprite, value, "sprite " + value?.name); }
}

public class UILabel : UIWidget
{
	string _text;
	public string text { get => _text; set => Set (ref _text, value, "text \"" + value + "\""); }
}

public class UIButton : MonoBehaviour
{
	bool _enabled = true;
	public bool isEnabled { get => _enabled; set => Set (ref _enabled, value, value ? "enabled" : "disabled"); }
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200, cellHeight = 200;
	public bool repositionNow;

	// Lays the children out in a row, one cell apart.
	public void Reposition ()
	{
		repositionNow = false;
		for (int i = 0; i < transform.children.Count; i++) {
			var child = transform.children[i];
			child.localPosition = new Vector3 (i * cellWidth, 0, 0);
			child.Say ("at " + child.localPosition);
		}
	}
}
