/*
 * Lazily created singleton that resolves profile pictures by social id, checking an in-memory
 * dictionary, then a disk file named after the id with .jpg, then the Facebook Graph API. Network
 * results wider than 50 pixels are cached in memory, handed to the target image and callback, and
 * saved to disk by a coroutine. Disk hits are returned without being added to the dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DCProfilePicManager
{
	Dictionary<string, Texture> pictureProfileDics = new Dictionary<string, Texture> ();

	public DCProfilePicManager ()
	{
		pictureProfileDics = new Dictionary<string, Texture> ();
	}

	private static DCProfilePicManager SINGLE_INSTANCE = null;

	public static DCProfilePicManager GetInstance(){
		if (SINGLE_INSTANCE == null) {
			SINGLE_INSTANCE = new DCProfilePicManager ();
		}

		return SINGLE_INSTANCE;
	}

	/// <summary>
	/// Returns null when a network fetch is started, which happens if no picture is found, the disk
	/// copy is flagged for update, or it is 50 pixels wide or less; the picture then arrives later
	/// through target and onLoadComplete.
	/// </summary>
	public Texture LoadProfilePicture (string socialId, RawImage target = null, Action<string,Texture> onLoadComplete = null)
	{
		int width = PPLSDKConfig.inst.FacebookProfileSize;

		Texture pic = pictureProfileDics.ContainsKey (socialId) ? pictureProfileDics [socialId] : null;

		if (pic == null)
		{
			pic = UserProfilePicManager.LoadPicture (socialId + ".jpg");
			if (pic == null || UserProfilePicManager.IsFBImageNeededUpdate(socialId + ".jpg") || pic.width <= 50)
			{
				loadImageUrl (socialId, target, width, width, onLoadComplete);
				return null;
			} 
			else 
			{
				pic.anisoLevel = 0;
			}
		}

		AttachPicture (target, pic);

		if (onLoadComplete != null)
			onLoadComplete (socialId, pic);

		return pic;
	}

	/// <summary>
	/// Memory and disk only; never starts a request, so it can return null.
	/// </summary>
	public Texture QuickLoadProfilePicture (string socialId)
	{
		int width = PPLSDKConfig.inst.FacebookProfileSize;

		Texture pic = pictureProfileDics.ContainsKey (socialId) ? pictureProfileDics [socialId] : null;
		if (pic == null)
		{
			pic = UserProfilePicManager.LoadPicture (socialId + ".jpg");
			if (pic != null)
			{
				pic.anisoLevel = 0;
				return pic;
			}
		}

		return pic;
	}

	private void loadImageUrl (string socialId, RawImage target, int width, int height, Action<string, Texture> onLoadComplete)
	{
		APICall
		(
			socialId + "/picture", Facebook.HttpMethod.GET, 
			delegate(FBResult result)
			{
				if (result.Texture && result.Texture.width > 50)
				{
					Texture pic = result.Texture;

					//save the picture into dictionary before anything
					if (pictureProfileDics.ContainsKey (socialId))
					{
						pictureProfileDics [socialId] = pic;
					} 
					else
					{
						pictureProfileDics.Add (socialId, pic);
					}

					AttachPicture (target, pic);

					if (onLoadComplete != null)
						onLoadComplete (socialId, pic);

					PPLSDK.StartCoroutine(UserProfilePicManager.SavePicture(socialId + ".jpg", pic));
				}
				else 
				{
					Debug.Log ("DCProfilePicManager: Error fetching profile pic on FB");
				}
			},
			new Dictionary<string, string> () { {"width", width.ToString ()}, {"height", height.ToString ()} }       // width, height
		);
	}

	/// <summary>
	/// Prefixes the query with a Graph API version path before calling FB.API.
	/// </summary>
	void APICall (string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		FB.API ("v2.0/" + query, method, callback, formData);
	}

	void AttachPicture (RawImage target, Texture pic)
	{
		if (target == null)
		{
			return;
		}

		// Textures 50 pixels wide or narrower are not assigned to the image.
		if (pic != null && pic.width > 50)
		{
			target.texture = pic;
		}

		target.gameObject.name = pic.name + ".jpg";
	}

}
