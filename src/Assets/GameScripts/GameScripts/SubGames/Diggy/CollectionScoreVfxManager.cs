/*
 * Keeps a round-robin queue of score popups parented under this object. Awake prefills ten.
 * GetScoreVfx rotates the queue and hands back the front instance, unless that instance is still
 * active (mid-animation); in that case it creates and enqueues a fresh one, so the pool grows
 * under load. OnDestroy destroys every instance in the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectionScoreVfxManager : MonoBehaviour {
	
	/// <summary>
	/// Initial pool size only. GetScoreVfx can add more beyond it.
	/// </summary>
	private const int MAX_VFX_COUNT = 10;
	
	[SerializeField] private GameObject vfxPrefab;
	
	private Queue vfxPool;
	
	private void Awake() {
		vfxPool = new Queue();
		
		for(int i = 0; i < MAX_VFX_COUNT; i++) {
			CreateInstanceOfPrefab();
		}
	}
	
	private void CreateInstanceOfPrefab() {
		GameObject go = Instantiate(vfxPrefab) as GameObject;
		CollectionScoreVfx cs = go.GetComponent<CollectionScoreVfx>();
		
		vfxPool.Enqueue(cs);
		
		cs.transform.parent = transform;
		cs.transform.localScale = new Vector3(0.015f, 0.015f, 1.0f);
		cs.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		
		// Gives the whole popup hierarchy the manager's layer.
		MapHud.SetLayerRecursively(cs.gameObject, gameObject.layer);
		
		cs.gameObject.SetActive(false);
	}
	
	public CollectionScoreVfx GetScoreVfx() {
		// Dequeue followed by an immediate Enqueue moves the front item to the back, so instances
		// are handed out in rotation. The queue is never empty here because Awake prefills it.
		CollectionScoreVfx cs = vfxPool.Dequeue() as CollectionScoreVfx;
		
		vfxPool.Enqueue(cs);
		
		// Example: eleven requests within the 0.85 s animation. The eleventh wraps back to the
		// first instance, which is still active, so a new instance is created. The busy one also
		// stays in the queue.
		if(cs.gameObject.activeSelf) {
			GameObject go = Instantiate(vfxPrefab) as GameObject;
			CollectionScoreVfx cs2 = go.GetComponent<CollectionScoreVfx>();
			
			vfxPool.Enqueue(cs2);
			
			cs2.transform.parent = transform;
			cs2.transform.localScale = new Vector3(0.015f, 0.015f, 1.0f);
			cs2.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			
			cs2.gameObject.SetActive(false);
			
			return cs2;
		}
		
		return cs;
	}
	
	private void OnDestroy() {
		// The queue holds every instance ever created, including extras added by GetScoreVfx, so
		// all are destroyed here.
		while(vfxPool.Count > 0) {
			CollectionScoreVfx cs = vfxPool.Dequeue() as CollectionScoreVfx;
			Destroy(cs.gameObject);
		}
		
		vfxPool.Clear();
		vfxPool = null;
		
		vfxPrefab = null;
	}
}
