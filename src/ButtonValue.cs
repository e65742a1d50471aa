/// <summary>
/// A pad's sound slot: its number indexes the sounds of the pad's type and names its loop.
/// </summary>
public enum ButtonValue {
	Pad1,
	Pad2,
	Pad3,
	Pad4,
	Pad5,
	Pad6,
	Pad7,
	Pad8
}
