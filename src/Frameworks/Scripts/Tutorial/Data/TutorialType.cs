public enum TutorialType {
	LEVEL,
	MAP,
	EVENT
}
