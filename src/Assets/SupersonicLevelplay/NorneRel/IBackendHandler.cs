using UnityEngine;

public interface IBackendHandler {
    event RequestNotification RequestStarted;

    event RequestNotification RequestStopped;

    void Init (MonoBehaviour engine, string gameId, string gameToken, string gameVersion, string userId = null, string userItemId = null, string accessToken = null, float timeout = 20.0f);

    void MakeBackendRequest (string url, BackendCallback callback);

    void MakeBackendRequest (string url, BackendCallback callback, string body, IWWW2_HttpMethod httpMethod = IWWW2_HttpMethod.AUTO);

    string GetUserID ();

    string GetUserItemID ();
}
