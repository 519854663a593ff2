public enum MapCameraType {
	NONE
}
