/*
 * Lets the player pick which chapter's map to load. The chapter buttons are numbered 1 to n in
 * list order, and the selected one is highlighted. Confirming a chapter other than the current one
 * saves it to the profile and plays that chapter's cutscene. The cutscene then calls
 * ChangeChapters, which closes the screen, loads the map and hides the transition.
 */
using UnityEngine;
using System.Collections.Generic;
using DracoCity;
using Holoville.HOTween;
using DracoRelics;
using UnityEngine.UI;

public class DCChapterSelectScreen : uGUIScreen
{
	[SerializeField]
	private RectTransform uiRect;

	[SerializeField]
	private List<DCChapterSelectScreenButton> chapterButtons;

	private int selectedChapter;
	/// <summary>
	/// Highlights only the button whose number matches the value. If no button matches, none is
	/// highlighted.
	/// </summary>
	public int SelectedChapter
	{
		get{ return selectedChapter; }
		set
		{
			selectedChapter = value;
			for(int i = 0; i < chapterButtons.Count; i++)
			{
				if(chapterButtons[i].ChapterNumber == value)
				{
					chapterButtons[i].SetSelected(true);
				}
				else
				{
					chapterButtons[i].SetSelected(false);
				}
			}
		}
	}

	public void UpdateDisplay()
	{
		for(int i = 0; i < chapterButtons.Count; i++)
		{
			// The first button in the list becomes chapter 1, and so on. Each assignment also
			// makes that button redraw its locked or normal state.
			chapterButtons[i].ChapterNumber = i+1;
		}
		SelectedChapter = PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs;
	}
	
	public void ConfirmChapterSelection()
	{
		if(SelectedChapter == PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs)
		{
			Close();
			return;
		}
		PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs = SelectedChapter;
		// The cutscene name is built from the chapter number, for example "CutsceneChapter2".
		// ChangeChapters is passed in to run when the cutscene hands control back.
		BCTransitionHandler.Instance.ShowCutsceneScreen(ChangeChapters, "CutsceneChapter"+PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs, true);
	}

	public void ChangeChapters()
	{
		this.Close();

		// The entered flag is reset before the load starts, and the transition screen is hidden
		// only in the load's callback.
		AdventureMapController.enteredMap = false;
		AdventureMapController.GetInstance().LoadChapterWhereThePlayerCurrentlyIs(()=>
		{
			BCTransitionHandler.Instance.HideActiveScreen();
		});
	}
	
	protected override void OnBackButtonPressed()
	{
		Close();
	}

	public void Close()
	{
		this.Hide();
		uGUIScreenManager.GetInstance().Show("MapHUD", false);
	}

	public override void EntranceAnimation()
	{
		isAnimating = true;

		UpdateDisplay();
		
		rectTransform.anchorMin = Vector2.zero;
		rectTransform.anchorMax = Vector2.one;
		rectTransform.offsetMin = rectTransform.offsetMax = Vector2.zero;
		rectTransform.pivot = new Vector2(0.5f, 0.5f);
		
		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", Vector2.zero);
		parms.Prop("offsetMin", Vector2.zero);
		parms.Ease(EaseType.EaseOutBack);
		parms.OnComplete(OnShowCompleted);
		HOTween.To(uiRect, 0.5f, parms);
	}
	
	protected override void ExitAnimation()
	{
		isAnimating = true;
		
		TweenParms parms = new TweenParms();
		parms.Prop("offsetMax", hideOffsetMax);
		parms.Prop("offsetMin", hideOffsetMin);
		parms.Ease(EaseType.EaseOutBack);
		parms.OnComplete(OnHideCompleted);
		HOTween.To(uiRect, 0.5f, parms);
	}

}
