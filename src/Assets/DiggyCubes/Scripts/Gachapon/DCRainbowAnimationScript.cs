using UnityEngine;
using Holoville.HOTween;

/**
 * /brief Perform Rainbow skill in DCGachapon part.
 */
public class DCRainbowAnimationScript : DCGachaponAnimation
{
    
    public DCRainbowAnimationScript(Transform pGachaponViewTransform, DiggyCubesGameScene pDcGameScene, 
        DCGachapon pGachapon, GameObject pFishObjectView)
        : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {

    }

	protected override void InitializeAnimationFxPrefabs()
	{
        // Instantiate Rainbow projectile prefab.
        GameObject projectilePrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/vfxRainbowFish_main") as GameObject;
        GameObject projectileObject = GameObject.Instantiate(projectilePrefab) as GameObject;
        // Make fx as part of Gachapon View.
        projectileObject.transform.parent = this.gachaponViewTransform;
        projectileObject.transform.localScale = Vector3.one;
        // Deactivate the object for later animation(saved for ti rest of the feature).
        projectileObject.SetActive(false);
        animationFxPrefabs.Enqueue(projectileObject);
	}

	/// <summary>
	/// The sound starts before the tween begins. The sequence lasts 0.5 + 2 + 0.5 = 3 s, and the fx
	/// is hidden and the flag is set only when all of it has finished.
	/// </summary>
	public override void PlayAnimation()
	{
        // Play SFX.
        PlaySound();

        // Deque the Projectile Prefab.
        GameObject tRainbowPrefab = animationFxPrefabs.Dequeue() as GameObject;
        // Rotating the single pooled instance keeps it in the queue for the next play.
        animationFxPrefabs.Enqueue(tRainbowPrefab);

        // Retrieve initial position.
        Vector3 initialPos = fishViewObject.transform.localPosition;
        // Set offset position.
        Vector3 finalPos = initialPos;
        // The offset is in local space, so 500 is measured in the parent's units.
        finalPos.x += 500.0f;

        // Create sequence for rainbow animation.
        SequenceParms seqParms = new SequenceParms();
        seqParms.OnComplete(delegate()
        {
            // Disable the rainbow prefab fx.
            tRainbowPrefab.SetActive(false);
            // Flag toggle.
            isAnimationDone = true;
        });
        // The middle 2 s tween targets the position the fish already holds, so the fish stays
        // still. That tween only acts as a timed hold whose OnStart shows the rainbow at world
        // origin.
        Sequence tRainbowSequence = new Sequence(seqParms);

        // Move fishView (seek cover) for 0.5 seconds.
        tRainbowSequence.Append(HOTween.To(fishViewObject.transform, 0.5f, new TweenParms()
            .Prop("localPosition", finalPos)));

        // Start Rainbow Fx, where Cubes are stabbed.
        tRainbowSequence.Append(HOTween.To(fishViewObject.transform, 2.0f, new TweenParms()
            .Prop("localPosition", finalPos)
            .OnStart(delegate()
            {
                // Set position to zero.
                tRainbowPrefab.transform.position = Vector3.zero;
                // Activate the rainbow fx.
                tRainbowPrefab.SetActive(true);
            })));

        // Move fishView back to original position for 0.5 seconds.
        tRainbowSequence.Append(HOTween.To(fishViewObject.transform, 0.5f, new TweenParms()
            .Prop("localPosition", initialPos)));

        // Play sequence.
        tRainbowSequence.Play();

        // Done
	}

    public override void PlaySound()
    {
        DCSoundManager.GetInstance().PlaySfx("RainbowFish", true, 0.0f);
    }
}
