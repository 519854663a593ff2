using System.Net;

public class BackendResult {
    public bool Success;
    public string Body;
    public HttpStatusCode StatusCode;
}
