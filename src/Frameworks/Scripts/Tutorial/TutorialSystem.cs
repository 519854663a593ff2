using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween;

public class TutorialSystem : MonoBehaviour
{
	[SerializeField] private Transform		tutorialRoot;
	[SerializeField] private GameObject		dimObject;
	[SerializeField] private GameObject		cinematicsBanner;
	[SerializeField] private GameObject		highlightPrefab;
	[SerializeField] private GameObject		roundMaskPrefab;
	[SerializeField] private GameObject		handPrefab;
	[SerializeField] private GameObject[]	animationPrefabs;
	[SerializeField] private GameObject		gameObjectives;
	[SerializeField] private DCMascotAnimation	mascot;
	[SerializeField] private DCMascotAnimation	mascot2;
	[SerializeField] private DCTextCtrl		messageText;
	[SerializeField] private CanvasGroup	mapUIGroup;
	[SerializeField] private GameObject		mapMarkersRoot;
	[SerializeField] private float			throbScale = 1.2f;
	[SerializeField] private float			throbDuration = 0.5f;

	private ATutorialFlow	currentFlow;
	private string			tutorialTarget = string.Empty;
	private Action			onTutorialEnd;

	private bool			isInTimeOut;
	private TapButtonData	currentTapButton;
	private TutorialMapDisable mapDisable = new TutorialMapDisable();

	private List<GameObject>	tutorialObjects = new List<GameObject>();
	private List<Tweener>		tweens = new List<Tweener>();
	private Dictionary<Transform, Vector3> throbbedScales = new Dictionary<Transform, Vector3>();
	private List<string>		endedTutorials = new List<string>();

	private static TutorialSystem instance;

	public static TutorialSystem Instance
	{
		get { return instance; }
	}

	#region Getter/Setter Methods
	public bool HasActiveTutorial
	{
		get { return currentFlow != null && !currentFlow.HasEnded(); }
	}

	public bool TutorialStarted
	{
		get { return currentFlow != null && currentFlow.HasStarted(); }
	}

	public bool IsInTutorial
	{
		get { return currentFlow != null && currentFlow.HasStarted() && !currentFlow.HasEnded(); }
	}

	public bool IsInTimeOut
	{
		get { return isInTimeOut; }
	}

	public string TutorialTarget
	{
		get { return tutorialTarget; }
	}

	public bool ImmediatelyShowUI
	{
		get
		{
			LevelTutorialFlow levelFlow = currentFlow as LevelTutorialFlow;
			return levelFlow != null && levelFlow.ImmediatelyShowUI;
		}
	}

	public bool EnterPauseBoard
	{
		get
		{
			LevelTutorialFlow levelFlow = currentFlow as LevelTutorialFlow;
			return levelFlow != null && levelFlow.EnterPauseBoard;
		}
	}

	public bool ForceUseGacha
	{
		get { return IsInTutorial && currentFlow.GetType() == TutorialType.EVENT; }
	}

	public bool IsWindowClosed
	{
		get { return IsInTutorial && currentFlow.GetActionClose() == ActionClose.NONE; }
	}
	#endregion

	#region Unity Methods
	private void Awake()
	{
		instance = this;
		if (tutorialRoot == null)
		{
			tutorialRoot = transform;
		}
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	private void Update()
	{
		if (!IsInTutorial || (isInTimeOut && currentFlow.GetActionClose() != ActionClose.TAP_OR_TIMEOUT))
		{
			return;
		}

		ActionClose actionClose = currentFlow.GetActionClose();
		if (actionClose == ActionClose.ANY_INPUT && (Input.GetMouseButtonUp(0) || Input.anyKeyDown))
		{
			currentFlow.ProgressTutorial();
		}
		else if ((actionClose == ActionClose.TAP || actionClose == ActionClose.TAP_OR_TIMEOUT) && currentTapButton == null && Input.GetMouseButtonUp(0))
		{
			currentFlow.ProgressTutorial();
		}
	}
	#endregion

	#region Tutorial Progress
	public void CheckForTutorial(TutorialType type, string target)
	{
		if (IsInTutorial)
		{
			return;
		}

		string tutorialId = GetTutorialId(type, target);
		if (endedTutorials.Contains(tutorialId) || PlayerProfile.GetInstance().IsTutorialComplete(tutorialId))
		{
			return;
		}

		ATutorialFlow flow = null;
		if (type == TutorialType.MAP)
		{
			MapTutorialData mapTutorial = TutorialPool.Instance.GetMapTutorial(target);
			if (mapTutorial != null)
			{
				flow = new MapTutorialFlow(mapTutorial, this);
			}
		}
		else
		{
			LevelTutorial levelTutorial = (type == TutorialType.LEVEL) ? TutorialPool.Instance.GetLevelTutorial(target) : TutorialPool.Instance.GetEventTutorial(target);
			if (levelTutorial != null)
			{
				flow = new LevelTutorialFlow(levelTutorial, this);
			}
		}

		if (flow != null)
		{
			currentFlow		= flow;
			tutorialTarget	= target;
		}
	}

	public void StartTutorial(Action onEnd = null)
	{
		if (currentFlow == null || currentFlow.HasStarted())
		{
			return;
		}

		onTutorialEnd = onEnd;
		currentFlow.StartTutorial();
	}

	public void StartMapPUBDialog(MapTutorialData dialog, Action onComplete)
	{
		if (IsInTutorial || dialog == null)
		{
			return;
		}

		currentFlow		= new MapTutorialFlow(dialog, this);
		tutorialTarget	= dialog.id;
		StartTutorial(onComplete);
	}

	public void ForceProgressTutorial()
	{
		if (IsInTutorial)
		{
			currentFlow.ProgressTutorial();
		}
	}

	public void EndTutorial()
	{
		if (currentFlow == null)
		{
			return;
		}

		endedTutorials.Add(currentFlow.GetTutorialId());
		if (currentFlow.GetType() == TutorialType.MAP)
		{
			UpdateMapDisabledComponents(new TutorialMapDisable());
		}
		currentFlow = null;
		isInTimeOut = false;
		Clear(true, true);

		Action onEnd = onTutorialEnd;
		onTutorialEnd = null;
		if (onEnd != null)
		{
			onEnd();
		}
	}

	public void ActionSkipped()
	{
		Debug.Log("TutorialSystem: an action of " + tutorialTarget + " was skipped, its match was not on the board");
	}

	public void SetTutorialComplete(TutorialType type, string target, string tutorialId)
	{
		bool exists = false;
		if (type == TutorialType.MAP)
		{
			exists = TutorialPool.Instance.GetMapTutorial(target) != null;
		}
		else if (type == TutorialType.LEVEL)
		{
			exists = TutorialPool.Instance.GetLevelTutorial(target) != null;
		}
		else
		{
			exists = TutorialPool.Instance.GetEventTutorial(target) != null;
		}

		if (exists)
		{
			PlayerProfile.GetInstance().SetTutorialComplete(tutorialId);
		}
	}

	public void BeginEndOnTimeOut(float timeOut)
	{
		StopCoroutine("EndOnTimeOut");
		StartCoroutine("EndOnTimeOut", timeOut);
	}

	private IEnumerator EndOnTimeOut(float timeOut)
	{
		isInTimeOut = true;
		yield return new WaitForSeconds(timeOut);
		isInTimeOut = false;

		if (IsInTutorial)
		{
			ActionClose actionClose = currentFlow.GetActionClose();
			if (actionClose == ActionClose.TIMEOUT || actionClose == ActionClose.TAP_OR_TIMEOUT)
			{
				currentFlow.ProgressTutorial();
			}
		}
	}

	private static string GetTutorialId(TutorialType type, string target)
	{
		return ((type == TutorialType.LEVEL) ? "Level_" : string.Empty) + target;
	}
	#endregion

	#region Player Actions
	public bool OnButtonClick(string componentName, string methodName)
	{
		if (!IsInTutorial)
		{
			return true;
		}

		if (currentTapButton != null && currentTapButton.componentName == componentName && currentTapButton.methodName == methodName)
		{
			currentFlow.ProgressTutorial();
			return true;
		}

		return false;
	}

	public void OnWindowClosed()
	{
		if (IsInTutorial)
		{
			currentFlow.ProgressTutorial();
		}
	}

	public void OnMatch()
	{
		if (IsInTutorial && currentFlow.GetActionClose() == ActionClose.MATCH)
		{
			currentFlow.ProgressTutorial();
		}
	}

	public void OnGachaUsed()
	{
		if (ForceUseGacha)
		{
			currentFlow.ProgressTutorial();
		}
	}

	public bool IsPickedTile(int x, int y)
	{
		LevelTutorialFlow levelFlow = currentFlow as LevelTutorialFlow;
		return levelFlow == null || levelFlow.IsPickedTile(x, y);
	}

	public bool IsTileToSwap(int x, int y)
	{
		LevelTutorialFlow levelFlow = currentFlow as LevelTutorialFlow;
		return levelFlow == null || levelFlow.IsTileToSwap(x, y);
	}

	public bool VerifyMatch(BoardHighlights boardHighlights)
	{
		if (boardHighlights.pickedTile == null || boardHighlights.tileToSwap == null)
		{
			return false;
		}

		DiggyCubesGameScene gameScene = DiggyCubesGameScene.Instance;
		if (gameScene == null)
		{
			return false;
		}

		int width	= gameScene.BoardWidth;
		int height	= gameScene.BoardHeight;
		int[,] cubes = new int[width, height];
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				cubes[x, y] = gameScene.GetCubeIndexData(x, y);
			}
		}

		GridPosition a = boardHighlights.pickedTile;
		GridPosition b = boardHighlights.tileToSwap;
		if (a.x < 0 || a.x >= width || a.y < 0 || a.y >= height || b.x < 0 || b.x >= width || b.y < 0 || b.y >= height)
		{
			return false;
		}

		int swap		= cubes[a.x, a.y];
		cubes[a.x, a.y]	= cubes[b.x, b.y];
		cubes[b.x, b.y]	= swap;

		return GetClusterSize(cubes, a.x, a.y) >= GameBoard<Transform>.MIN_MATCH || GetClusterSize(cubes, b.x, b.y) >= GameBoard<Transform>.MIN_MATCH;
	}

	private static int GetClusterSize(int[,] cubes, int startX, int startY)
	{
		int cubeType = cubes[startX, startY];
		if (cubeType < 0)
		{
			return 0;
		}

		int width	= cubes.GetLength(0);
		int height	= cubes.GetLength(1);
		bool[,] visited = new bool[width, height];
		Stack<int> open = new Stack<int>();
		open.Push(startY * width + startX);
		visited[startX, startY] = true;

		int size = 0;
		while (open.Count > 0)
		{
			int index = open.Pop();
			int x = index % width;
			int y = index / width;
			size++;

			int[] nx = { x + 1, x - 1, x, x };
			int[] ny = { y, y, y + 1, y - 1 };
			for (int i = 0; i < 4; i++)
			{
				if (nx[i] >= 0 && nx[i] < width && ny[i] >= 0 && ny[i] < height && !visited[nx[i], ny[i]] && cubes[nx[i], ny[i]] == cubeType)
				{
					visited[nx[i], ny[i]] = true;
					open.Push(ny[i] * width + nx[i]);
				}
			}
		}
		return size;
	}
	#endregion

	#region Tutorial Display
	public void Clear(bool clearMascot, bool clearCinematicsBanner)
	{
		StopCoroutine("EndOnTimeOut");
		isInTimeOut = false;
		currentTapButton = null;

		for (int i = 0; i < tweens.Count; i++)
		{
			HOTween.Kill(tweens[i]);
		}
		tweens.Clear();

		foreach (KeyValuePair<Transform, Vector3> throbbed in throbbedScales)
		{
			if (throbbed.Key != null)
			{
				throbbed.Key.localScale = throbbed.Value;
			}
		}
		throbbedScales.Clear();

		for (int i = 0; i < tutorialObjects.Count; i++)
		{
			if (tutorialObjects[i] != null)
			{
				Destroy(tutorialObjects[i]);
			}
		}
		tutorialObjects.Clear();

		if (dimObject != null)
		{
			dimObject.SetActive(false);
		}

		if (messageText != null && messageText.IsDisplayed)
		{
			messageText.Hide();
		}

		if (clearMascot)
		{
			ClearMascot(true);
			ClearMascot(false);
		}

		if (clearCinematicsBanner)
		{
			HideCinematicsBanner();
		}
	}

	public void EnableDim()
	{
		if (dimObject != null)
		{
			dimObject.SetActive(true);
		}
	}

	public void ShowCinematicsBanner()
	{
		if (cinematicsBanner != null)
		{
			cinematicsBanner.SetActive(true);
		}
	}

	public void HideCinematicsBanner()
	{
		if (cinematicsBanner != null)
		{
			cinematicsBanner.SetActive(false);
		}
	}

	public void HighlightBoard(float x, float y, float width, float height)
	{
		GameObject highlight = CreateTutorialObject(highlightPrefab, "BoardHighlight", tutorialRoot);
		highlight.transform.localPosition	= new Vector3(x, y, 0f);
		highlight.transform.localScale		= new Vector3(width, height, 1f);
	}

	public void HighlightTile(GridPosition grid, bool isRound)
	{
		GameObject highlight = CreateTutorialObject(isRound ? roundMaskPrefab : highlightPrefab, isRound ? "RoundMask" : "TileHighlight", tutorialRoot);
		highlight.transform.localPosition	= new Vector3(grid.x, -grid.y, 0f);
	}

	public void HighlightUI(TutorialUIData uiData)
	{
		GameObject uiObject = GameObject.Find(uiData.uiName);
		if (uiObject == null)
		{
			return;
		}

		GameObject highlight = CreateTutorialObject(highlightPrefab, string.IsNullOrEmpty(uiData.mask) ? "UIHighlight" : uiData.mask, uiObject.transform);
		highlight.transform.localPosition	= uiData.position.VectorValue;
		highlight.transform.localScale		= uiData.scale.VectorValue;
		highlight.transform.localRotation	= Quaternion.Euler(uiData.rotation.VectorValue);
	}

	public void HighlightTargetObject(string targetName)
	{
		if (string.IsNullOrEmpty(targetName))
		{
			return;
		}

		GameObject target = GameObject.Find(targetName);
		if (target == null)
		{
			return;
		}

		GameObject highlight = CreateTutorialObject(highlightPrefab, "TargetHighlight", target.transform);
		highlight.transform.localPosition = Vector3.zero;
	}

	public void HighlightGameObjectives()
	{
		if (gameObjectives == null)
		{
			return;
		}

		GameObject highlight = CreateTutorialObject(highlightPrefab, "ObjectivesHighlight", gameObjectives.transform);
		highlight.transform.localPosition = Vector3.zero;
	}

	public void ThrobObjectives()
	{
		if (gameObjectives != null)
		{
			Throb(gameObjectives.transform);
		}
	}

	public void ThrobTarget(string targetName)
	{
		if (string.IsNullOrEmpty(targetName))
		{
			return;
		}

		GameObject target = GameObject.Find(targetName);
		if (target != null)
		{
			Throb(target.transform);
		}
	}

	public void ThrobCubeTarget(GridPosition grid)
	{
		GameObject marker = CreateTutorialObject(roundMaskPrefab, "CubeThrob", tutorialRoot);
		marker.transform.localPosition = new Vector3(grid.x, -grid.y, 0f);
		Throb(marker.transform);
	}

	private void Throb(Transform target)
	{
		if (!throbbedScales.ContainsKey(target))
		{
			throbbedScales.Add(target, target.localScale);
		}

		TweenParms parms = new TweenParms();
		parms.Prop("localScale", target.localScale * throbScale);
		parms.Loops(-1, LoopType.Yoyo);
		tweens.Add(HOTween.To(target, throbDuration, parms));
	}

	public void CreateAnimation(TutorialAnimationData animationData)
	{
		GameObject prefab = null;
		if (animationPrefabs != null)
		{
			for (int i = 0; i < animationPrefabs.Length; i++)
			{
				if (animationPrefabs[i] != null && animationPrefabs[i].name == animationData.animationName)
				{
					prefab = animationPrefabs[i];
					break;
				}
			}
		}

		Transform parent = tutorialRoot;
		if (!string.IsNullOrEmpty(animationData.uiTarget))
		{
			GameObject uiTarget = GameObject.Find(animationData.uiTarget);
			if (uiTarget != null)
			{
				parent = uiTarget.transform;
			}
		}

		GameObject animObject = CreateTutorialObject(prefab, animationData.animationName, parent);
		animObject.transform.localPosition	= animationData.position.VectorValue;
		animObject.transform.localScale		= animationData.scale.VectorValue;
		animObject.transform.localRotation	= Quaternion.Euler(animationData.rotation.VectorValue);

		Animation anim = animObject.GetComponentInChildren<Animation>();
		if (anim != null)
		{
			if (!string.IsNullOrEmpty(animationData.clipName) && anim.GetClip(animationData.clipName) != null)
			{
				anim.Play(animationData.clipName);
			}
			else
			{
				anim.Play();
			}
		}
	}

	public void CreateDragAnimation(DragAnimation dragAnimation)
	{
		GameObject from	= GameObject.Find(dragAnimation.from);
		GameObject to	= GameObject.Find(dragAnimation.to);
		if (from == null || to == null)
		{
			return;
		}

		Vector3 fromPosition	= from.transform.position + dragAnimation.fromOffset.VectorValue;
		Vector3 toPosition		= to.transform.position + dragAnimation.toOffset.VectorValue;
		AnimateHand(fromPosition, toPosition, true, dragAnimation.loop, dragAnimation.repeatEveryNSecs);
	}

	public void AnimateHandOnPickedTile(int direction, GridPosition pickedTile)
	{
		if (direction < 1 || pickedTile == null)
		{
			return;
		}

		Vector3 from = new Vector3(pickedTile.x, -pickedTile.y, 0f);
		Vector3 step = Vector3.zero;
		switch (direction)
		{
			case 1: step = new Vector3(0f, -1f, 0f); break;
			case 2: step = new Vector3(1f, 0f, 0f); break;
			case 3: step = new Vector3(0f, 1f, 0f); break;
			case 4: step = new Vector3(-1f, 0f, 0f); break;
		}
		AnimateHand(from, from + step, false, true, 0f);
	}

	private void AnimateHand(Vector3 from, Vector3 to, bool worldSpace, bool loop, float repeatDelay)
	{
		GameObject hand = CreateTutorialObject(handPrefab, "TutorialHand", tutorialRoot);
		if (worldSpace)
		{
			hand.transform.position = from;
		}
		else
		{
			hand.transform.localPosition = from;
		}

		TweenParms parms = new TweenParms();
		parms.Prop(worldSpace ? "position" : "localPosition", to);
		parms.Ease(EaseType.EaseInOutQuad);
		if (loop)
		{
			parms.Loops(-1, LoopType.Restart);
		}
		parms.Delay(repeatDelay);
		tweens.Add(HOTween.To(hand.transform, 1f, parms));
	}

	public void TapButtonAction(TapButtonData tapButton)
	{
		currentTapButton = tapButton;

		GameObject button = GameObject.Find(tapButton.buttonTarget);
		if (button == null)
		{
			return;
		}

		GameObject hand = CreateTutorialObject(handPrefab, "TutorialHand", button.transform);
		hand.transform.localPosition = tapButton.offset.VectorValue;
		hand.transform.localRotation = Quaternion.Euler(tapButton.orientation.VectorValue);
	}

	public void UseMascot(MascotData mascotData, bool isFirstMascot)
	{
		DCMascotAnimation useMascot = isFirstMascot ? mascot : mascot2;
		if (useMascot == null)
		{
			return;
		}

		bool wasActive = useMascot.gameObject.activeSelf;
		useMascot.gameObject.SetActive(true);
		useMascot.transform.localPosition	= mascotData.position.VectorValue;
		useMascot.transform.localScale		= mascotData.scale.VectorValue;
		useMascot.transform.localRotation	= Quaternion.Euler(mascotData.rotation.VectorValue);

		if (mascotData.isEntering || !wasActive)
		{
			useMascot.PlayFlip();
		}
	}

	public void ClearMascot(bool isFirstMascot)
	{
		DCMascotAnimation useMascot = isFirstMascot ? mascot : mascot2;
		if (useMascot != null && useMascot.gameObject.activeSelf)
		{
			useMascot.PlayDive();
			useMascot.gameObject.SetActive(false);
		}
	}

	public void CreateMessage(TutorialMessage message)
	{
		if (messageText == null)
		{
			return;
		}

		messageText.transform.localPosition	= message.position.VectorValue;
		messageText.transform.localScale	= message.scale.VectorValue;
		messageText.transform.localRotation	= Quaternion.Euler(message.rotation.VectorValue);
		messageText.SetLocalizedText(message.text);
		messageText.Show();
	}

	private GameObject CreateTutorialObject(GameObject prefab, string objectName, Transform parent)
	{
		GameObject tutorialObject = (prefab != null) ? Instantiate(prefab) as GameObject : new GameObject();
		tutorialObject.name = objectName;
		tutorialObject.transform.SetParent(parent, false);
		tutorialObject.SetActive(true);
		tutorialObjects.Add(tutorialObject);
		return tutorialObject;
	}
	#endregion

	#region Map
	public void UpdateMapDisabledComponents(TutorialMapDisable disable)
	{
		mapDisable = disable;
		SetActiveMapCameraInteraction(disable.enableMapScroll, disable.enableMarkerTap);

		if (mapUIGroup != null)
		{
			mapUIGroup.interactable		= disable.enableUIInteraction;
			mapUIGroup.blocksRaycasts	= disable.enableUIInteraction;
		}
	}

	public void SetActiveMapCameraInteraction(bool enableScroll, bool enableMarkerTap)
	{
		mapDisable.enableMapScroll	= enableScroll;
		mapDisable.enableMarkerTap	= enableMarkerTap;

		DCMapCameraPan cameraPan = (AdventureMapController.GetInstance() != null) ? AdventureMapController.GetInstance().MapCameraPan : null;
		if (cameraPan != null)
		{
			cameraPan.enabled = enableScroll;
		}
		UpdateMarkersRaycaster();
	}

	public void UpdateMarkersRaycaster()
	{
		if (mapMarkersRoot == null)
		{
			return;
		}

		Collider[] markerColliders = mapMarkersRoot.GetComponentsInChildren<Collider>(true);
		for (int i = 0; i < markerColliders.Length; i++)
		{
			markerColliders[i].enabled = mapDisable.enableMarkerTap;
		}
	}

	public void PanCameraAction(PanCamera panCamera, Action onStart, Action onComplete)
	{
		GameObject cameraObject	= GameObject.Find(panCamera.cameraName);
		GameObject target		= GameObject.Find(panCamera.target);
		if (cameraObject == null || target == null)
		{
			return;
		}

		PanCameraAction(cameraObject, target.transform.position, panCamera.duration, onStart, onComplete);
	}

	public void PanCameraAction(GameObject cameraObject, Vector3 targetPosition, float duration, Action onStart, Action onComplete)
	{
		if (onStart != null)
		{
			onStart();
		}

		Vector3 goal = new Vector3(targetPosition.x, targetPosition.y, cameraObject.transform.position.z);

		TweenParms parms = new TweenParms();
		parms.Prop("position", goal);
		parms.Ease(EaseType.EaseInOutQuad);
		parms.OnComplete(() =>
		{
			if (onComplete != null)
			{
				onComplete();
			}
		});
		HOTween.To(cameraObject.transform, duration, parms);
	}

	public void TriggerMethodAction(TriggerMethod triggerMethod)
	{
		GameObject target = GameObject.Find(triggerMethod.GameObjectName);
		if (target == null)
		{
			return;
		}

		MonoBehaviour[] behaviours = target.GetComponents<MonoBehaviour>();
		for (int i = 0; i < behaviours.Length; i++)
		{
			if (behaviours[i].GetType().Name == triggerMethod.ComponentName)
			{
				MethodInfo method = behaviours[i].GetType().GetMethod(triggerMethod.MethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (method != null)
				{
					method.Invoke(behaviours[i], null);
				}
				return;
			}
		}
	}
	#endregion
}
