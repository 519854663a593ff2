using System.Collections.Generic;
using System.Net;
using UnityEngine;

public interface IWWW2 {
    string Url { get; }

    Dictionary<string, string> Headers { get; }

    string HTTPMethod { get; }

    bool IsDone { get; }

    HttpStatusCode StatusCode { get; }

    int XErrorCode { get; }

    string Error { get; }

    string Text { get; }

    void Execute (MonoBehaviour engine);
}
