using System.Reflection;
using Holoville.HOTween;
using UnityEngine;
using Xunit;

public class ConfirmScreenTests
{
	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	static TweenCreator Creator(GameObject owner, string id, Transform panel, Vector3 from, Vector3 to)
	{
		TweenCreator creator = new GameObject(id).AddComponent<TweenCreator>();
		creator.transform.SetParent(owner.transform);
		Set(creator, "sequenceId", id);
		Set(creator, "targets", new System.Collections.Generic.List<TweenTargets> { new TweenTargets(panel, "localScale", to, from, 0.25f, 0.05f, EaseType.Linear) });
		return creator;
	}

	[Fact]
	public void ConfirmPlaysHideThenCallsBack()
	{
		EngineHost.Reset();
		GameObject screen = new GameObject("ConfirmScreen");
		Transform panel = new GameObject("Panel").transform;
		panel.SetParent(screen.transform);
		TweenCreatorBundle bundle = screen.AddComponent<TweenCreatorBundle>();
		Creator(screen, "SHOW", panel, Vector3.zero, Vector3.one);
		Creator(screen, "HIDE", panel, Vector3.one, Vector3.zero);
		DCConfirmScreen confirm = screen.AddComponent<DCConfirmScreen>();
		UILabel label = screen.AddComponent<UILabel>();
		Set(confirm, "bundle", bundle);
		Set(confirm, "confirmLabel", label);

		bool confirmed = false, cancelled = false;
		confirm.Initialize("Spend 5 gold?", () => confirmed = true, () => cancelled = true);
		confirm.Show();
		Assert.Equal("Spend 5 gold?", label.text);
		Assert.True(confirm.IsDisplayed);
		Assert.Equal(Vector3.zero, panel.localScale);
		EngineHost.Run(0.5f);
		Assert.Equal(Vector3.one, panel.localScale);

		confirm.OnConfirmClicked();
		EngineHost.Run(0.1f);
		Assert.False(confirmed);
		Assert.True(confirm.IsDisplayed);
		EngineHost.Run(0.4f);
		Assert.True(confirmed);
		Assert.False(cancelled);
		Assert.False(confirm.IsDisplayed);
		Assert.Equal(Vector3.zero, panel.localScale);
	}
}
