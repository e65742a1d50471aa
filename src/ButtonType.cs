/// <summary>
/// How a SoundButton plays its sound.
/// </summary>
public enum ButtonType {
	Short,
	Long,
	LoopToggle,
	LoopHold
}
