/*
 * Labelled row whose reset action sends its GameObject name to the assigned callback, and does
 * nothing if none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ResetCheatObject : MonoBehaviour {
    public Action<string> callback;
	[SerializeField] Text text = null;

    public void SetText(string val){
        text.text = val;
    }

    public void OnResetCallback(){
        if(callback != null){
            callback(gameObject.name);
        }
    }
}
