public delegate void RequestNotification (string url, string method);
