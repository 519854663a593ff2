public static class BackendURL {
    private static string hostName;

    public static void SetHostName (string host) {
        hostName = host.TrimEnd ('/');
    }

    public static string CreateFullUrl (string path) {
        return hostName + "/" + path.TrimStart ('/');
    }

    public static string Login { get { return CreateFullUrl ("api/login"); } }

    public static string GameProgress { get { return CreateFullUrl ("api/users/{0}/progress"); } }

    public static string UserData { get { return CreateFullUrl ("api/users/{0}/data"); } }

    public static string FriendsProgress { get { return CreateFullUrl ("api/users/{0}/friends/progress"); } }

    public static string Requests { get { return CreateFullUrl ("api/users/{0}/requests"); } }

    public static string AcceptRequests { get { return CreateFullUrl ("api/users/{0}/requests/accept"); } }

    public static string AddDeviceToken { get { return CreateFullUrl ("api/users/{0}/devicetokens"); } }

    public static string GetUserItems { get { return CreateFullUrl ("api/useritems/{0}"); } }

    public static string BuyItemsWithGold { get { return CreateFullUrl ("api/useritems/{0}/gold/spend"); } }

    public static string RemoveGold { get { return CreateFullUrl ("api/useritems/{0}/gold/remove"); } }

    public static string Gift { get { return CreateFullUrl ("api/useritems/{0}/gifts"); } }

    public static string Gachapon { get { return CreateFullUrl ("api/useritems/{0}/gachapon"); } }

    public static string Rewards { get { return CreateFullUrl ("api/useritems/{0}/rewards"); } }

    public static string RedeemRewards { get { return CreateFullUrl ("api/useritems/{0}/rewards/redeem"); } }

    public static string AdvertisingToken { get { return CreateFullUrl ("api/useritems/{0}/advertisingtoken"); } }

    public static string IdentifyOrder { get { return CreateFullUrl ("api/orders/identify"); } }

    public static string PurchaseVerify { get { return CreateFullUrl ("api/purchases/verify"); } }

    public static string PurchaseURL { get { return CreateFullUrl ("api/purchases/product"); } }
}
