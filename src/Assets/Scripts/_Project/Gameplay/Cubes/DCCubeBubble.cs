public partial class DCCube {
	public void HideBubble() {
		if (bubble != null) {
			bubble.gameObject.SetActive(false);
		}
	}
}
