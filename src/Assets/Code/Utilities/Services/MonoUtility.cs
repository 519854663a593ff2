using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace NorneRel.Utilities.Mono
{
	/// <summary>
	/// A plain class that owns a hidden GameObject hosting coroutines. Code outside MonoBehaviours
	/// can run coroutines through it and get per-frame service updates.
	/// </summary>
	public class MonoUtility 
	{	
		/** Enum values for adding / removing default mono services **/
		public enum DefaultMonoServices
		{
			CALLBACK_SERVICE
		}

		/** The game object containing the MonoBehaviours that need to be run. **/
		private MonoUtilityGameObject monoGameObject;

		/** A collection of mono services available to the client **/
		private Dictionary<DefaultMonoServices, IMonoUtilityService> monoServices;

		/** Handles the creation and control of callback actions **/
		private CallbackService callbackService;

		/** Constructor **/
		public MonoUtility(bool testMode = false)
		{
			// testMode skips the GameObject. Services are built, but nothing updates them, and
			// RunCoroutine logs an error.
			Initialize(testMode);
		}

		/** Dispose of all memory created by instances of this class **/
		public void Dispose()
		{
			if (monoServices != null)
				monoServices.Clear();

			monoServices = null;

			// Unity's bool check is false for destroyed objects. Coroutines are stopped first
			// because Destroy only takes effect at the end of the frame.
			if (monoGameObject)
			{
				monoGameObject.StopAllCoroutines();
				Object.Destroy(monoGameObject.gameObject);
			}
		}

		/***************************************************************************
		* PRIVATE FUNCTIONS
		***************************************************************************/

		/** Initializes the MonoUtilityGameObject **/
		private void Initialize(bool testMode)
		{
			/* Create the gameobject that will spawn all the mono services */
			if(!testMode)
			{
				GameObject gameObject = new GameObject("MonoUtilityGameObject");
				monoGameObject = gameObject.AddComponent<MonoUtilityGameObject>();
			}

			/* Construct the mono services */
			callbackService = new CallbackService();
			monoServices = new Dictionary<DefaultMonoServices, IMonoUtilityService>();
			monoServices.Add(DefaultMonoServices.CALLBACK_SERVICE, callbackService);
			// Must come after the dictionary is filled. StartCoroutine runs MainCoroutine up to
			// its first yield immediately, and that first pass iterates the services.
			StartMainCoroutine();
		}
		
		/***************************************************************************
		* PUBLIC FUNCTIONS
		***************************************************************************/

		/** Start a process that repeatedly calls a function **/
		public void RegisterForRepeatedCallback(System.Action callback, float interval)
		{
			callbackService.RegisterForRepeatedCallback(callback, interval);
		}

		/** Unregisters a callback from the service **/
		public void UnregisterCallback(System.Action callback)
		{
			callbackService.UnregisterCallback(callback);
		}

		/** Starts a coroutine from outside a monobehavior class.
		 * Delay is the time to wait before the coroutine begins
		 * Coroutine is a routine containing a "yield return" statement **/
		public void RunCoroutine(IEnumerator coroutine, float delay = 0)
		{
			if (coroutine == null)
			{
				Debug.LogError("MonoUtility.RunCoroutine | coroutine cannot be null.");
				return;
			}

			if (!monoGameObject)
			{
				Debug.LogError("MonoUtility.RunCoroutine | MonoUtilityGameObject cannot be null.");
				return;
			}

			// The delay is boxed here and unboxed as float in ProxyCoroutine, so it must stay a
			// float.
			object[] param = new object[] { coroutine, delay };
			StartProxyCoroutine(param);
		}


		/***************************************************************************
		* COROUTINES
		***************************************************************************/

		/** Start the coroutine to run all mono services **/
		private void StartMainCoroutine()
		{
			if (monoGameObject)
			{
				monoGameObject.StartCoroutine( MainCoroutine() );
			}
		}

		/** Start the proxy routine to run another coroutine **/
		private void StartProxyCoroutine(object[] coroutineParams)
		{
			if(monoGameObject)
			{
				monoGameObject.StartCoroutine(ProxyCoroutine(coroutineParams));
			}
		}

		/** Main coroutine that updates all mono services **/
		private IEnumerator MainCoroutine()
		{
			// The loop ends on the frame after the host is destroyed.
			while (monoGameObject)
			{
				foreach(KeyValuePair<DefaultMonoServices, IMonoUtilityService> service in monoServices)
				{
					// A fresh enumerator is taken each frame and stepped once. Only the code
					// before a service's first yield ever runs.
					service.Value.Update(Time.deltaTime).MoveNext();
				}

				yield return null;
			}
		}

		/** Proxy Coroutine that is used to begin another coroutine **/
		private IEnumerator ProxyCoroutine(object[] coroutineParams)
		{
			IEnumerator coroutine = (IEnumerator)coroutineParams[0];
			float delay = (float)coroutineParams[1];

			// The delay is measured in scaled game time.
			yield return new WaitForSeconds(delay);

			// Steps the wrapped coroutine by hand and re-yields its values, so nested yield
			// instructions still work. Stepping stops once the host is gone.
			while (monoGameObject && coroutine.MoveNext())
			{
				yield return coroutine.Current;
			}
		}
	}
}
