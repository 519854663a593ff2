public enum Channel
{
	PPLSDKCallbacks,
	GoldTransactionSyncWorker,
	NotificationManager
}
