public delegate void BackendCallback (BackendResult result);
