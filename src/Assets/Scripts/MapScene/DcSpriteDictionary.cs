/*
 * Stores key and sprite pairs in a serializable list used as a lookup table. GetElement scans the
 * list in order and returns the sprite of the first matching key, or null when no key matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DcSpriteDictionary {
    [SerializeField]
    private List<DcSpriteDictionaryElement> dictionaryElements;

    public Sprite GetElement (string key) {
        for (int i = 0; i < dictionaryElements.Count; i++) {
            if (dictionaryElements [i].key == key) {
                return dictionaryElements [i].spriteValue;
            }
        }

        return null;
    }
}

[Serializable]
public class DcSpriteDictionaryElement {
    public string key;
    public Sprite spriteValue;
}
