// The JSON body overload lives outside IBackendHandler so that a call with a null body picks the string one
public static class IBackendHandlerExtensions {
    public static void MakeBackendRequest (this IBackendHandler backendHandler, string url, BackendCallback callback, IJsonSerializable body, IWWW2_HttpMethod httpMethod = IWWW2_HttpMethod.AUTO) {
        backendHandler.MakeBackendRequest (url, callback, body != null ? body.ToJson () : null, httpMethod);
    }
}
