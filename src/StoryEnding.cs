/// <summary>
/// Runs the optional Completion callback after the base Destroy logic.
/// </summary>
public class StoryEnding : Destroyable {
	public System.Action Completion { get; set; }

	protected override void Destroy() {
		base.Destroy();
		if (Completion != null) {
			Completion();
		}
	}
}
