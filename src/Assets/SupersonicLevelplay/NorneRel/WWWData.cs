using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

public class WWWData : IWWW2 {
    private readonly byte[] payload;
    private readonly Dictionary<string, string> headers = new Dictionary<string, string> ();
    private readonly string httpMethod;
    private WWW www;

    public WWWData (string url, byte[] payload, Hashtable header, IWWW2_HttpMethod httpMethod, string contentType) {
        this.Url = url;
        this.payload = payload;
        foreach (DictionaryEntry entry in header) {
            headers [entry.Key.ToString ()] = entry.Value.ToString ();
        }
        if (contentType != null) {
            headers ["Content-Type"] = contentType;
        }
        if (httpMethod == IWWW2_HttpMethod.AUTO) {
            httpMethod = payload == null ? IWWW2_HttpMethod.GET : IWWW2_HttpMethod.POST;
        }
        this.httpMethod = httpMethod.ToString ();
        if (httpMethod == IWWW2_HttpMethod.PUT || httpMethod == IWWW2_HttpMethod.DELETE) {
            headers ["X-HTTP-Method-Override"] = this.httpMethod;
        }
    }

    public string Url { get; private set; }

    public Dictionary<string, string> Headers {
        get {
            return headers;
        }
    }

    public string HTTPMethod {
        get {
            return httpMethod;
        }
    }

    public void Execute (MonoBehaviour engine) {
        byte[] body = payload;
        if (body == null && httpMethod != "GET") {
            body = new byte[0];
        }
        www = new WWW (Url, body, headers);
    }

    public bool IsDone {
        get {
            return www != null && www.isDone;
        }
    }

    public HttpStatusCode StatusCode {
        get {
            string status;
            if (!IsDone || !www.responseHeaders.TryGetValue ("STATUS", out status)) {
                return 0;
            }
            return (HttpStatusCode)int.Parse (status.Split (' ') [1]);
        }
    }

    public int XErrorCode {
        get {
            string code;
            int value;
            return IsDone && www.responseHeaders.TryGetValue ("X-ERROR-CODE", out code) && int.TryParse (code, out value) ? value : 0;
        }
    }

    public string Error {
        get {
            return IsDone ? www.error : null;
        }
    }

    public string Text {
        get {
            return IsDone ? www.text : null;
        }
    }
}
