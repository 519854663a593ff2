/*
 * Static helpers for editor tooling: array edits, listing and loading the assets in a folder under
 * Application.dataPath, layer and sorting-order changes across a GameObject's children, and
 * HOTween scale animations. The array helpers return the input unchanged when an index is out of
 * range. Callers must keep the returned array, because AddToArray and RemoveFromArray build a new
 * one while SwapArrayComponents edits in place.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System.IO;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

/// <summary>
/// This is a static class that maintains many assorted utility methods useful
/// for working with asset files
/// 
/// IMPORTANT NOTE: Because these utility functions are dependent upon
/// Unity's asset management functionality, they WILL NOT work outside
/// edit mode!
/// </summary>
public class BCAssetUtils
{
    public static T[] AddToArray<T>(T[] array, T toInsert, int index = -1)
    {
        if (toInsert is NullCheckable && toInsert == null)
        {
            return array;
        }

        // An index equal to Length is allowed and inserts at the end, and -1 means append.
        // Example: [a,b] with x at index 1 gives [a,x,b].
        if (array != null && index > array.Length) return array;

        // A null array becomes a one-element array holding toInsert, whatever index was given.
        if (array == null)
        {
            array = new T[1];
            array[0] = toInsert;
        }
        else
        {
            List<T> l = new List<T>(array);
            if (index == -1)
            {
                l.Add(toInsert);
            }
            else
            {
                l.Insert(index, toInsert);
            }
            array = l.ToArray();
            l.Clear();
            l = null;
        }

        return array;
    }

    public static T[] RemoveFromArray<T>(T[] array, int toRemove)
    {
        if (array == null || toRemove < 0 || toRemove >= array.Length) return array;

        List<T> l = new List<T>(array);
        l.RemoveAt(toRemove);

        array = l.ToArray();
        l.Clear();
        l = null;
        return array;
    }

    public static T[] SwapArrayComponents<T>(T[] array, int from, int to)
    {
        // Swaps in place and returns the same array instance. Identical indices are a no-op.
        if (array == null || from < 0 || to < 0 || from >= array.Length || to >= array.Length || from == to) return array;

        T movingItem = array[from];
        array[from] = array[to];
        array[to] = movingItem;

        return array;
    }

    public const string PATH_DELIM = "/";

    public static T[] GetAssetsAtPath<T>(string path)
    {
        ArrayList fileData = new ArrayList();
        string apath = PATH_DELIM;
        // Only files directly in the folder are listed, not subfolders. Each file, including .meta
        // files, is tried, and only non-null loads are kept.
        string[] fileEntries = Directory.GetFiles(Application.dataPath + apath + path);

        foreach (string fileName in fileEntries)
        {
            // Substring keeps the leading slash. Example: a file found as
            // .../Assets/Levels/a.asset with path "Levels" loads from "Assets/Levels/a.asset".
            int assetPathIndex = fileName.LastIndexOf(apath);
            string localPath = "Assets/" + path;
            if (assetPathIndex > 0)
            {
                localPath += fileName.Substring(assetPathIndex);
            }

            Object t = Resources.LoadAssetAtPath(localPath, typeof(T));

            if (t != null)
            {
                fileData.Add(t);
            }
        }

        T[] returnArray = new T[fileData.Count];
        for (int i = 0; i < fileData.Count; i++)
        {
            returnArray[i] = (T)fileData[i];
        }
        return returnArray;
    }

    public static string[] GetAssetFileNamesAtPath(string path, bool includeExt = true)
    {
        ArrayList fileData = new ArrayList();
        string apath = PATH_DELIM;
        string[] fileEntries = Directory.GetFiles(Application.dataPath + apath + path);

        foreach (string fileName in fileEntries)
        {
            int index = fileName.LastIndexOf(apath);
            string fileLabel = string.Empty;
            // Skips any file whose full path contains ".meta" and keeps only the name after the
            // last slash.
            if (index > 0 && !fileName.Contains(".meta"))
            {
                fileLabel = fileName.Substring(index + 1);
                if (!includeExt)
                {
                    // Cuts from the last period on, so "level.v2.json" becomes "level.v2".
                    int period = fileLabel.LastIndexOf(".");
                    fileLabel = fileLabel.Remove(period, fileLabel.Length - period);
                }
                fileData.Add(fileLabel);
            }
        }

        string[] returnArray = new string[fileData.Count];
        for (int i = 0; i < fileData.Count; i++)
        {
            returnArray[i] = fileData[i].ToString();
        }
        return returnArray;
    }

    public static int IndexOf(string toFind, string[] array)
    {
        // A null array is treated as empty and yields -1. String == compares by value, and the
        // first match is returned.
        for (int i = 0; (array != null) && (i < array.Length); i++)
        {
            if (array[i] == toFind)
            {
                return i;
            }
        }
        return -1;
    }

    public static void SetLayerRecursively(GameObject go, int layerNumber)
    {
        // Passing true includes inactive children, and the result also includes go itself.
        foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
        {
            trans.gameObject.layer = layerNumber;
        }
    }

    public static void ModifyLayerDepth(GameObject go, int modifier)
    {
        // Without the includeInactive flag, sprites on inactive children keep their sorting order.
        SpriteRenderer[] results = go.GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer r in results)
        {
            r.sortingOrder += modifier;
        }
    }

    public static Sequence AnimateBeating(GameObject target, int loops = -1, TweenDelegate.TweenCallback onComplete = null)
    {
        // Trace for a starting scale of 1: it holds at 1 for 0.35 s, then goes to 1.1, 0.9, 1.1
        // and back to 1 at 0.2 s each. One loop lasts 1.15 s and ends where it began, so loops
        // repeat without drift.
        Vector3 targetScale = target.transform.localScale;

        Sequence seq = new Sequence();
        if(onComplete != null) seq.ApplyCallback(CallbackType.OnComplete, onComplete);

        TweenParms parms = new TweenParms();
        parms = new TweenParms();
        parms.Prop("localScale", targetScale);
        parms.Ease(EaseType.EaseInOutQuad);
        seq.Append(HOTween.To(target.transform, 0.35f, parms));

        targetScale = new Vector3(targetScale.x + 0.1f, targetScale.y + 0.1f, targetScale.z + 0.1f);
        parms = new TweenParms();
        parms.Prop("localScale", targetScale);
        parms.Ease(EaseType.EaseInOutQuad);
        seq.Append(HOTween.To(target.transform, 0.2f, parms));

        targetScale = new Vector3(targetScale.x - 0.2f, targetScale.y - 0.2f, targetScale.z - 0.2f);
        parms = new TweenParms();
        parms.Prop("localScale", targetScale);
        parms.Ease(EaseType.EaseInOutQuad);
        seq.Append(HOTween.To(target.transform, 0.2f, parms));

        targetScale = new Vector3(targetScale.x + 0.2f, targetScale.y + 0.2f, targetScale.z + 0.2f);
        parms = new TweenParms();
        parms.Prop("localScale", targetScale);
        parms.Ease(EaseType.EaseInOutQuad);
        seq.Append(HOTween.To(target.transform, 0.2f, parms));

        targetScale = new Vector3(targetScale.x - 0.1f, targetScale.y - 0.1f, targetScale.z - 0.1f);
        parms = new TweenParms();
        parms.Prop("localScale", targetScale);
        parms.Ease(EaseType.EaseInOutQuad);
        seq.Append(HOTween.To(target.transform, 0.2f, parms));

        // HOTween treats -1 loops as infinite. With the default, the caller must kill the returned
        // sequence, and onComplete never fires.
        seq.loops = loops;
        seq.Play();

        return seq;
    }

    public static Tweener ZoomIn(GameObject target, Vector3 targetScale)
    {
        // Scale is forced to zero first so the EaseOutBack grow starts from nothing and overshoots
        // before settling on targetScale.
        target.transform.localScale = Vector3.zero;

        TweenParms parms = new TweenParms();
        parms.Prop("localScale", targetScale);
        parms.Ease(EaseType.EaseOutBack);
        return HOTween.To(target.transform, 0.5f, parms);
    }

    public static Tweener ShrinkOut(GameObject target)
    {
        TweenParms parms = new TweenParms();
        parms.Prop("localScale", Vector3.zero);
        parms.Ease(EaseType.EaseInBack);
        return HOTween.To(target.transform, 0.5f, parms);
    }
}
