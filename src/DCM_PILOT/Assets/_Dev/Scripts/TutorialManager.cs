/*
 * Runs a scripted tutorial read from JSON as a list of triggers, moving through them with
 * triggerIdx. PromptTriggerStart shows the current trigger: dim background, masks, animations,
 * mascot and text, each placed by Parse. PromptTriggerEnd moves to the next trigger and sends all
 * shown masks and animations back to per-name pools, so later triggers can take them instead of
 * making new instances. Callers reach the single instance through Instance; it is set in Awake and
 * cleared in OnDestroy. The queries (finished, clip finished, exit type, tile highlight) all read
 * the trigger at triggerIdx.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using JsonFx.Json;

public class TutorialManager : MonoBehaviour
{
    [SerializeField]
    private Transform maskParent;
    [SerializeField]
    private Transform animParent;
    [SerializeField]
    private GameObject dimBackground;
    [SerializeField]
    private GameObject[] masksPrefab;
    [SerializeField]
    private GameObject[] animationPrefabs;
    [SerializeField]
    private Camera uiCamera;
    [SerializeField]
    private Camera tutorialCamera;
    [SerializeField]
    private DCMascotAnimation mascot;
    [SerializeField]
    private DCTextCtrl tutorialText;

    /// <summary>
    /// Parsed tutorial; null when nothing is loaded or the file was empty.
    /// </summary>
    private TutorialData         tutorialData;
    /// <summary>
    /// Index of the current trigger. It runs from 0 up to triggers.Length, and reaching Length
    /// means the tutorial is finished.
    /// </summary>
    private int                  triggerIdx;

    /// <summary>
    /// Pools hold inactive objects ready for reuse, and the Used maps hold the objects shown for
    /// the current trigger. All four are keyed by a name, and RemoveUsedAssets moves entries from
    /// the Used maps into the pools.
    /// </summary>
    private Dictionary<string, List<GameObject>> maskPool;
    private Dictionary<string, List<GameObject>> maskUsed;
    private Dictionary<string, List<GameObject>> animPool;
    private Dictionary<string, List<GameObject>> animUsed;

    /// <summary>
    /// HOTween sequences killed whenever assets are removed or the manager is destroyed.
    /// </summary>
    private List<Sequence>       sequences;

    /// <summary>
    /// True between ParseTrigger and PromptTriggerEnd, meaning a trigger is on screen.
    /// </summary>
    private bool hasEnteredTrigger;

    private static TutorialManager _instance = null;

    public static TutorialManager Instance
    {
        get { return _instance; }
    }
    
    void Awake()
    {
        _instance = this;

        maskPool = new Dictionary<string, List<GameObject>>();
        maskUsed = new Dictionary<string, List<GameObject>>();
        animPool = new Dictionary<string, List<GameObject>>();
        animUsed = new Dictionary<string, List<GameObject>>();
        sequences = new List<Sequence>();
    }
    
    void OnDestroy()
    {
        maskParent = null;
        dimBackground = null;
        masksPrefab = null;

        if (tutorialData != null)
        {
            tutorialData.Dispose();
            tutorialData = null;
        }

        // Destroys every pooled and in-use instance, then drops the collections so no destroyed
        // objects stay referenced.
        foreach (var list in maskPool)
        {
            list.Value.ForEach( m => { 
                Destroy(m);
            });
            list.Value.Clear();
        }
        maskPool.Clear();
        foreach (var list in maskUsed)
        {
            list.Value.ForEach( m => { 
                Destroy(m);
            });
            list.Value.Clear();
        }
        maskUsed.Clear();
        foreach (var list in animPool)
        {
            list.Value.ForEach( m => { 
                Destroy(m);
            });
            list.Value.Clear();
        }
        animPool.Clear();
        foreach (var list in animUsed)
        {
            list.Value.ForEach( m => { 
                Destroy(m);
            });
            list.Value.Clear();
        }
        animUsed.Clear();
        maskPool = maskUsed = animPool = animUsed = null;

        mascot = null;

        sequences.ForEach( s => { s.Kill(); });
        sequences.Clear();
        sequences = null;

        _instance = null;
    }

    public DCMascotAnimation Mascot
    {
        get { return mascot; }
    }

    public DCTextCtrl TutorialText
    {
        get { return tutorialText; }
    }
    
    private string[] maskNames;
    public string[] MaskNames
    {
        get 
        { 
            // Built once on first access from the prefab names. Changes made to masksPrefab later
            // do not show here.
            if (maskNames == null)
            {
                maskNames = new string[masksPrefab.Length];
                for (int i = 0; i < masksPrefab.Length; i++)
                {
                    maskNames[i] = masksPrefab[i].name;
                }
            }
            return maskNames; 
        }
    }
    
    private string[] animNames;
    public string[] AnimationNames
    {
        get 
        { 
            if (animNames == null)
            {
                animNames = new string[animationPrefabs.Length];
                for (int i = 0; i < animationPrefabs.Length; i++)
                {
                    animNames[i] = animationPrefabs[i].name;
                }
            }
            return animNames;
        }
    }
    
    public bool HasActiveTrigger
    {
        get { return hasEnteredTrigger; }
    }

    public bool IsCurrentTutorialFinished
    {
        get 
        { 
            if (tutorialData == null)
                return true;

            if (tutorialData.triggers == null)
                return true;

            // Example: with 3 triggers, the tutorial counts as finished once triggerIdx reaches 3.
            return triggerIdx >= tutorialData.triggers.Length;
        }
    }

    public bool IsCurrentClipFinished
    {
        get
        {
            // A trigger counts as unfinished only while it has an animation that is marked as a
            // clip and has not completed. Animations that are not clips never block.
            if (!hasEnteredTrigger)
                return true;

            if (tutorialData == null)
                return true;
            
            if (tutorialData.triggers == null)
                return true;
            
            if (triggerIdx < 0 || triggerIdx >= tutorialData.triggers.Length)
                return true;
            
            if (tutorialData.triggers[triggerIdx].animations == null)
                return true;
            
            bool hasFinished = true;
            
            foreach (var tutoAnim in tutorialData.triggers[triggerIdx].animations)
            {
                if (tutoAnim.isClip && !tutoAnim.hasCompletedClip)
                {
                    hasFinished = false;
                    break;
                }
            }   
            
            return hasFinished;
        }
    }

    public DiggyCubesFlow.GameState CurrentTriggerEnterState
    {
        get 
        { 
            // GameState.Count is returned whenever there is no valid current trigger.
            if (tutorialData == null)
                return DiggyCubesFlow.GameState.Count;

            if (tutorialData.triggers == null)
                return DiggyCubesFlow.GameState.Count;

            if (triggerIdx < 0 || triggerIdx >= tutorialData.triggers.Length)
                return DiggyCubesFlow.GameState.Count;

            return tutorialData.triggers[triggerIdx].enterOnState; 
        }
    }

    public bool IsTileHighlighted(int tileX, int tileY)
    {
        // While the tutorial is finished or the trigger is not exited by tap, every tile counts as
        // highlighted.
        if (IsCurrentTutorialFinished)
            return true;

        var trigger = tutorialData.triggers[triggerIdx];
        if (trigger.exitBy != TRIGGER_EXIT_TYPE.TAP)
            return true;

        foreach (MaskPosition maskPos in trigger.maskPositions)
        {
            // The mask x is floored, and the mask y is floored and then made positive. Example: a
            // mask at (2.7, -3.2) gives floor values 2 and -4, so it matches tile (2, 4).
            if (Mathf.FloorToInt(maskPos.x) == tileX && Mathf.Abs(Mathf.FloorToInt(maskPos.y)) == tileY)
                return true;
        }

        return false;
    }

    public TRIGGER_EXIT_TYPE ExitType
    {
        get 
        { 
            if (IsCurrentTutorialFinished)
                return TRIGGER_EXIT_TYPE.TAP;

            return tutorialData.triggers[triggerIdx].exitBy; 
        }
    }

    public void LoadTutorial(string tutorialId)
    {
        // The index is reset even when loading fails, and any earlier data is disposed first.
        triggerIdx = 0;
        if (tutorialData != null)
        {
            tutorialData.Dispose();
            tutorialData = null;
        }

        string tutorialContent = string.Empty;
        tutorialContent = FileManager.LoadAppFile("Tutorials/GameScene/" + tutorialId + ".json");
        // A missing or empty file leaves tutorialData null, so the tutorial reads as finished.
        if (string.IsNullOrEmpty(tutorialContent))
            return;

        tutorialContent = tutorialContent.Trim();

        var settings = new JsonReaderSettings();
        settings.TypeHintName = "__Type";
        settings.AllowNullValueTypes = true;
        var reader = new JsonReader(tutorialContent);
        // Deserializes the trimmed text into the trigger list.
        tutorialData = reader.Deserialize<TutorialData>();
        reader = null;
        settings = null;
    }

    public void PromptTriggerStart()
    {
        if (IsCurrentTutorialFinished)
            return;
		
        // The finished check above rules out null data or triggers before ParseTrigger indexes
        // into them.
        ParseTrigger();
    }

    public void PromptTriggerEnd(bool force = false)
    {
        // Does nothing unless a trigger is on screen or force is set.
        if (!hasEnteredTrigger && !force)
            return;

        hasEnteredTrigger = false;
        // Read before the index moves on: the mascot dives when there is no valid current trigger,
        // when the trigger has no mascot data, or when that data asks to hide it.
        bool shouldPlayMascotDive = tutorialData == null || 
                                    tutorialData.triggers == null ||
                                    triggerIdx < 0 || 
                                    triggerIdx >= tutorialData.triggers.Length ||
                                    tutorialData.triggers[triggerIdx].mascot == null ||
                                    tutorialData.triggers[triggerIdx].mascot.hideAfterTrigger;
        triggerIdx++;
        dimBackground.SetActive(false);
        RemoveUsedAssets();
        // Example: with 2 triggers, ending trigger 1 moves triggerIdx to 2, so the mascot dives
        // because the tutorial is over.
        if (triggerIdx >= tutorialData.triggers.Length || shouldPlayMascotDive)
            mascot.PlayDive();
    }

    public void RemoveUsedAssets(bool includeMascot = false)
    {
        foreach (var maskObjectPair in maskUsed)
        {
            // Each used object goes back into the pool under the same key, deactivated, and its
            // Animation is stopped first. The used lists are emptied but their keys are kept.
            if (!maskPool.ContainsKey(maskObjectPair.Key))
                maskPool.Add(maskObjectPair.Key, new List<GameObject>());
            foreach (GameObject mask in maskObjectPair.Value)
            {
                mask.SetActive(false);
                maskPool[maskObjectPair.Key].Add(mask);
            }
            maskObjectPair.Value.Clear();
        }

        foreach (var anims in animUsed)
        {
            if (!animPool.ContainsKey(anims.Key))
                animPool.Add(anims.Key, new List<GameObject>());
            foreach (GameObject anim in anims.Value)
            {
                var animation = anim.GetComponentInChildren<Animation>();
                if (animation != null)
                    animation.Stop();

                anim.SetActive(false);
                animPool[anims.Key].Add(anim);
            }
            anims.Value.Clear();
        }

        sequences.ForEach( s => { s.Kill(); });
        sequences.Clear();

        if (includeMascot)
            mascot.transform.localPosition = new Vector3(-1000, -1000, mascot.transform.localPosition.z);

        if (tutorialText.IsDisplayed)
            tutorialText.Hide();
    }

    private void ParseTrigger()
    {
        if (tutorialData == null)
            return;

        if (triggerIdx < 0 || triggerIdx >= tutorialData.triggers.Length)
            return;

        var trigger = tutorialData.triggers[triggerIdx];

        // Dims the background first, then builds the trigger's parts in a fixed order.
        // hasEnteredTrigger is set last, so PromptTriggerEnd only acts once the trigger is fully
        // shown.
        dimBackground.SetActive(true);
        ParseMasks(trigger);
        ParseAnimations(trigger);
        ParseMascot(trigger.mascot);
        ParseText(trigger.tutorialText);

        hasEnteredTrigger = true;
    }

    public void ParseMasks(TutorialTrigger trigger)
    {
        if (trigger.maskPositions == null)
            return;

        if (trigger.maskPositions.Length == 0)
            return;

        foreach (MaskPosition maskPosition in trigger.maskPositions)
        {
            // CreateMask takes a pooled mask or makes a new one from a prefab. It returns null for
            // an unknown maskType, and that entry is skipped.
            var mask = Parse<MaskPosition>(maskPosition, CreateMask);

            if (mask == null)
                continue;

            if (!maskUsed.ContainsKey(mask.name))
                maskUsed.Add(mask.name, new List<GameObject>());
            maskUsed[mask.name].Add(mask);
            mask.SetActive(true);
        }
    }

    public void ParseAnimations(TutorialTrigger trigger)
    {
        if (trigger.animations == null)
            return;

        if (trigger.animations.Length == 0)
            return;

        foreach (TutorialAnimation tutoAnim in trigger.animations)
        {
            ParseAnimation(tutoAnim);
        }
    }

    public GameObject ParseAnimation(TutorialAnimation tutoAnim)
    {
        // The object is recorded as used and activated before playback, so RemoveUsedAssets can
        // still recycle it if playback fails.
        var anim = Parse<TutorialAnimation>(tutoAnim, CreateAnimation);
        if (anim == null)
            return null;
        
        if (!animUsed.ContainsKey(anim.name))
            animUsed.Add(anim.name, new List<GameObject>());
        animUsed[anim.name].Add(anim);
        anim.SetActive(true);
        
        if (tutoAnim.playAnimation)
        {
            string toPlay = string.Empty;
            Animation unityAnim = anim.GetComponentInChildren<Animation>();
            if (unityAnim != null)
            {
                // An empty clip name, the literal "None", or a name the Animation lacks falls back
                // to the default clip. The name of the default clip, or of the first clip found,
                // is kept so its length can be looked up.
                if (string.IsNullOrEmpty(tutoAnim.playClip) || 
                    tutoAnim.playClip == "None" ||
                    unityAnim.GetClip(tutoAnim.playClip) == null)
                {
                    unityAnim.Play();
                    toPlay = (unityAnim.clip != null) ? unityAnim.clip.name : GetClipNameFromIteration(unityAnim);
                }
                else
                {
                    unityAnim.Play(tutoAnim.playClip);
                    toPlay = tutoAnim.playClip;
                }
            }
            if (tutoAnim.isClip)
            {
                var after = GetChildWithName(tutoAnim.hideTilLoop, anim);
                // The trigger waits for the clip's length, or 1 second when no clip can be found.
                // The child named hideTilLoop is hidden until then.
                StartCoroutine(TriggerAnimationComplete(tutoAnim, (unityAnim == null || unityAnim.GetClip(toPlay) == null) ? 1 : unityAnim.GetClip(toPlay).length, after));
            }
            else
            {
                // Animations that do not play, or that are not clips, are marked complete at once,
                // so they never hold up IsCurrentClipFinished.
                tutoAnim.hasCompletedClip = true;
            }
        }
        else
        {
            tutoAnim.hasCompletedClip = true;
        }

        return anim;
    }

    public void ParseMascot(TutorialMascot mascotData)
    {
        // A missing or disabled mascot dives away. Otherwise it is placed from the data and flips
        // in.
        if (mascotData == null || (mascotData != null && !mascotData.enabled))
        {
            mascot.PlayDive();
            return;
        }

        Parse<TutorialMascot>(mascotData, GetMascotForParsing);
        mascot.PlayFlip();
    }

    private GameObject GetMascotForParsing(BaseTransformData mascotData)
    {
        return mascot.gameObject;
    }

    public void ParseText(TutorialTextData textData)
    {
        if (textData == null)
            return;

        // Places the text object first, then sets its localized key and shows it.
        Parse<TutorialTextData>(textData, GetTextForParsing);
        
        tutorialText.SetLocalizedText(textData.tutorialKey);
        tutorialText.Show();
    }

    private GameObject GetTextForParsing (BaseTransformData textData)
    {
        return tutorialText.gameObject;
    }

    public Vector3 ConvertWorldToUI(Vector3 toConvert)
    {
        // Takes a world point seen by the UI camera to its screen point, then back to a world
        // point for the tutorial camera. The screen depth, which is the distance from the UI
        // camera, is reused as the tutorial camera's depth.
        toConvert = uiCamera.WorldToScreenPoint(toConvert);
        toConvert = tutorialCamera.ScreenToWorldPoint(toConvert);
        return toConvert;
    }

    private GameObject GetChildWithName(string childName, GameObject go)
    {
        // Breadth-first search below go, not counting go itself. The shallowest match, first in
        // child order, wins, and null is returned when no descendant has the name.
        GameObject child = null;
        List<Transform> children = new List<Transform>();
        children.Add(go.transform);
        while (children.Count > 0)
        {
            Transform transform = children[0];
            children.RemoveAt(0);
            foreach (Transform child_trans in transform)
            {
                if (child_trans.gameObject.name == childName)
                {
                    child = child_trans.gameObject;
                    // Clearing the queue ends the outer loop once the inner loop breaks.
                    children.Clear();
                    break;
                }
                children.Add(child_trans);
            }
        }
        return child;
    }

    private string GetClipNameFromIteration(Animation animation)
    {
        // Returns the first state that has a clip, or "None" when there is none. That name then
        // finds no clip, so the 1-second fallback applies.
        foreach (AnimationState state in animation)
        {
            if (state.clip != null)
            {
                return state.clip.name;
            }
        }
        return "None";
    }

    IEnumerator TriggerAnimationComplete(TutorialAnimation tutoAnim, float duration, GameObject enableAfterLoop = null)
    {
        // The optional object is hidden for the whole wait and shown again once the clip is marked
        // complete.
        if (enableAfterLoop != null)
            enableAfterLoop.SetActive(false);

        yield return new WaitForSeconds(duration);

        tutoAnim.hasCompletedClip = true;

        if (enableAfterLoop != null)
            enableAfterLoop.SetActive(true);
    }

    public delegate GameObject OnBaseTransformDataParsed(BaseTransformData bTransform);
    /// <summary>
    /// The callback supplies the object and Parse applies the data's transform to it. Scale uses x
    /// and y with z fixed at 1, and rotation uses the three Euler angles.
    /// </summary>
    public GameObject Parse<T>(T toParse, OnBaseTransformDataParsed onBaseTransformDataParsed) where T : BaseTransformData
    {
        if (toParse == null)
            return null;

        GameObject objFromParse = onBaseTransformDataParsed(toParse);
        if (objFromParse == null)
            return null;

        objFromParse.transform.localScale = new Vector3(toParse.scaleX, toParse.scaleY, 1);
        objFromParse.transform.localRotation = Quaternion.Euler(new Vector3(toParse.rotateX, toParse.rotateY, toParse.rotateZ));
        // A named target found by GameObject.Find sets the world position: the target's position,
        // converted to tutorial camera space when asked, plus the x and y offset, at depth -2.
        // Example: a target at (1, 0.5) with offset (0.2, -0.1) gives (1.2, 0.4, -2). If the named
        // target is not found, the position is left unchanged.
        if (!string.IsNullOrEmpty(toParse.transformTarget) && toParse.transformTarget != "None")
        {
            GameObject target = GameObject.Find(toParse.transformTarget);
            if (target != null)
            {
                Vector3 targetScreenPt = Vector3.zero;
                if (toParse.convertToWorldCoordinate)
                {
                    targetScreenPt = ConvertWorldToUI(target.transform.position);
                    targetScreenPt.x += toParse.x;
                    targetScreenPt.y += toParse.y;
                    targetScreenPt.z = -2.0f;
                }
                else
                {
                    targetScreenPt = target.transform.position;
                    targetScreenPt.x += toParse.x;
                    targetScreenPt.y += toParse.y;
                    targetScreenPt.z = -2.0f;
                }
                objFromParse.transform.position = targetScreenPt;
                return objFromParse;
            }
        }
        else
        {
            // Without a target, x and y are used as a local position at depth -2.
            objFromParse.transform.localPosition = new Vector3(toParse.x, toParse.y, -2.0f);
        }

        return objFromParse;
    }

    private GameObject CreateMask(BaseTransformData maskPosition)
    {
        string mask_need = (maskPosition as MaskPosition).maskType;
        // A pooled instance is used first: the first one is taken and moved under maskParent.
        // Otherwise a new instance is made from the prefab whose name equals maskType.
        if (maskPool.ContainsKey(mask_need))
        {
            List<GameObject> masks = maskPool[mask_need];
            if (masks.Count > 0)
            {
                GameObject m = masks[0];
                masks.RemoveAt(0);
                Debug.Log("Getting from pool");
                m.transform.parent = maskParent;
                return m;
            }
        }

        foreach (GameObject prefab in masksPrefab)
        {
            if (prefab.name == mask_need)
            {
                Debug.Log("Instantiating");
                GameObject mask = Instantiate(prefab) as GameObject;
                mask.transform.parent = maskParent;
                return mask;
            }
        }

        return null;
    }

    private GameObject CreateAnimation(BaseTransformData tutoAnim)
    {
        string animForParsing = (tutoAnim as TutorialAnimation).animationType;
        // Same pool-then-prefab lookup as CreateMask, but the instance goes under animParent.
        if (animPool.ContainsKey(animForParsing))
        {
            List<GameObject> anims = animPool[animForParsing];
            if (anims.Count > 0)
            {
                GameObject m = anims[0];
                anims.RemoveAt(0);
                m.transform.parent = animParent;
                return m;
            }
        }
        
        foreach (GameObject prefab in animationPrefabs)
        {
            if (prefab.name == animForParsing)
            {
                GameObject anim = Instantiate(prefab) as GameObject;
                anim.transform.parent = animParent;
                return anim;
            }
        }
        
        return null;
    }
	
	
    //*************************FOR DEV TOOLS***************************//
    public void ForceCompleteTutorial()
    {
        if (tutorialData == null)
            return;

        if (tutorialData.triggers == null)
            return;

        // Force ends the current trigger even if it was never shown, then releases the data.
        PromptTriggerEnd(true);
        tutorialData.Dispose();
    }

    public void OpenDim()
    {
        dimBackground.SetActive(true);
    }

    public void CloseDim()
    {
        dimBackground.SetActive(false);
    }
	//*************************FOR DEV TOOLS***************************//
}
