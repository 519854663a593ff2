// Stand-in for the Facebook SDK's small types (FBResult, delegates, enums, IFacebook, FBComponentFactory, FbDebug): a plain stand-in.
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }

	public enum OGActionType { Send, AskFor }

	public enum IfNotExist { AddNew }

	public delegate void FacebookDelegate(FBResult result);

	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	// The platform implementation's interface; nothing here implements it (there is no Facebook to load).
	public interface IFacebook
	{
	}

	// The SDK keeps its components on one hidden object that lives across scenes.
	public static class FBComponentFactory
	{
		static GameObject facebookGameObject;

		public static T GetComponent<T>(IfNotExist ifNotExist = IfNotExist.AddNew) where T : MonoBehaviour
		{
			if (facebookGameObject == null)
			{
				facebookGameObject = new GameObject("UnityFacebookSDKPlugin");
				Object.DontDestroyOnLoad(facebookGameObject);
			}
			T component = facebookGameObject.GetComponent<T>();
			if (component == null) component = facebookGameObject.AddComponent<T>();
			return component;
		}
	}

	public static class FbDebug
	{
		public static void Error(string msg) { Debug.LogError("[Facebook] " + msg); }
	}
}

public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get; internal set; }
}
