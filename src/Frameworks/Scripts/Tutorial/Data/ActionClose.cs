public enum ActionClose {
	NONE,
	TAP,
	ANY_INPUT,
	MATCH,
	TIMEOUT,
	TAP_OR_TIMEOUT
}
