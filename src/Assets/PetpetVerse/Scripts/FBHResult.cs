/*
 * Holds the outcome of a request: a text result, an optional texture, an error string and any
 * extra data object, all set once by the constructor.
 */
using UnityEngine;

public class FBHResult
{
    public FBHResult(string text, Texture2D texture, string error, object data)
    {
        this.Data = data;
        this.Text = text;
        this.Error = error;
        this.Texture = texture;
    }
    public object Data { get; private set; }
    public string Text { get; private set; }
    public Texture2D Texture { get; private set; }
    public string Error { get; private set; }
}
