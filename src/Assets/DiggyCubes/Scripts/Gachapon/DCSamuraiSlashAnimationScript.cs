using UnityEngine;
using Holoville.HOTween;

/**
 * /brief Perform Samurai Slash skill, which should be modular.
 * /version v1.1
 */
public class DCSamuraiSlashAnimationScript : DCGachaponAnimation
{
    public DCSamuraiSlashAnimationScript(Transform pGachaponViewTransform, DiggyCubesGameScene pDcGameScene,
        DCGachapon pGachapon, GameObject pFishObjectView)
        : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {
        
    }

    /// <summary>
    /// The pool holds one slash instance per board row, and a single play shows at most that many
    /// slashes. If the prefab fails to load, the pool stays short or empty and later plays show
    /// fewer or no slashes.
    /// </summary>
    protected override void InitializeAnimationFxPrefabs()
    {
        // Max _Height was picked in case of direction change.
        for (int i = 0; i < dcGameScene.BoardHeight; ++i)
        {
            GameObject slashPrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/SlashFx") as GameObject;

            // Stop loop if Resource is empty.
            if (slashPrefab == null)
            {
                break;
            }

            // Instantiate it from the Prefab.
            GameObject slashObject = GameObject.Instantiate(slashPrefab) as GameObject;
            // Make fx as part of Gachapon View.
            slashObject.transform.parent = this.gachaponViewTransform;
            slashObject.transform.localScale = Vector3.one;
            // Assign local position at beginning as zero.
            slashObject.transform.localPosition = Vector3.zero;
            // Deactivate the effect at beginning, as the Particle is SetActive(true) by default.
            slashObject.GetComponent<DCGachaponAnimationEffect>().DeactivateEffect();
            // Enqueue in the Animation Fx Prefabs queue.
            animationFxPrefabs.Enqueue(slashObject);
        }
    }

    /// <summary>
    /// gachapon.targets must hold at least one tile, because targets[0] sets the fish position. A
    /// target at X &lt;= 0 places the fish one unit to its right and turns it 180 degrees about Y.
    /// Any other target places it one unit to the left with the default facing.
    /// </summary>
    public override void PlayAnimation()
    {
        // Play fish animation and Fx.
        GameTile<Transform> tRepresentativeTarget = gachapon.targets[0];

        // Get the level cube position.
        Vector3 startPos = ConvertWorldPosToHudCamWorldPos(tRepresentativeTarget.UserData.position);

        // Vector for start deflection.
        Vector3 deflectPos = startPos;

        // If that target is in the first column...
        if (tRepresentativeTarget.X <= 0)
        {
            // Deflect to the right.
            deflectPos.x++;

            // Set fishview to be horizontal oriented.
            fishViewObject.transform.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
        }
        // Else..
        else
        {
            // Deflect to 'left'.
            deflectPos.x--;
        }

        // Create Tween Sequence for sequential animation.
        Sequence tSamuraiSlashSequence = new Sequence();

        // Force fishView's Animator speed to 1.0f.
        gachaponView.FishViewAnimator.speed = 1.0f;

        // Still fish move animation...
        tSamuraiSlashSequence.Append(HOTween.To(fishViewObject.transform, 2.0f, new TweenParms()
            .Prop("position", deflectPos)
            .Ease(EaseType.EaseInOutCubic)
            .OnComplete(delegate()
            {
                // Simulate slash, oh so cool it is.. Cool.. ding ding ding..
                gachaponView.FishViewAnimator.SetTrigger("action");

                // For all targets, activate individual slash fx prefab.
                for (int i = 0; i < gachapon.targets.Count && i < animationFxPrefabs.Count; ++i)
                {
                    // Get individual target.
                    GameTile<Transform> target = gachapon.targets[i];

                    // Condition for an unused target.
                    if (IsTargetBlank(target))
                    {
                        // Do nothing, basically important for masking.
                    }
                    // For used target..", forget about gravity..
                    else
                    {
                        // Calculate the individual world position and convert it as well...
                        Vector3 targetPos = ConvertWorldPosToHudCamWorldPos(target.UserData.position);

                        // Instantiate fx from queue.
                        GameObject slashFx = animationFxPrefabs.Dequeue() as GameObject;
                        // Blank targets skip this step and use no pool entry, so the target index
                        // and the pool slot can differ. The loop stops at whichever runs out
                        // first, targets or pool, so no instance is reused twice in one pass.
                        animationFxPrefabs.Enqueue(slashFx);

                        // Toggle local position.
                        slashFx.transform.position = targetPos;

                        // Activate
                        DCGachaponAnimationEffect animFx = slashFx.GetComponent<DCGachaponAnimationEffect>();
                        animFx.ActivateEffect();
                    }
                }
            })));

        // Wait for 1 second.
        tSamuraiSlashSequence.AppendInterval(1.0f);

        // Fading out animation...
        tSamuraiSlashSequence.Append(HOTween.To(fishViewObject.transform, 1.0f, new TweenParms()
            .Prop("localPosition", uGachaponView.fishViewHideLocalPosition)
            .Ease(EaseType.EaseInOutCubic)
            .OnStart(delegate()
            {
                // Revert rotation.
                fishViewObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

                // Flag toggle.
                isAnimationDone = true;

                // Reset all fxAnimation.
                for (int i = 0; i < animationFxPrefabs.Count; ++i)
                {
                    // The rotation is undone on every return, even when it was never applied. A
                    // full rotation of the queue deactivates every instance and keeps their order
                    // for the next play.
                    GameObject fxInstance = animationFxPrefabs.Dequeue() as GameObject;
                    animationFxPrefabs.Enqueue(fxInstance);

                    // Deactivate again.
                    DCGachaponAnimationEffect animFx = fxInstance.GetComponent<DCGachaponAnimationEffect>();
                    animFx.DeactivateEffect();
                }
            })));

        // Play sequence.
        tSamuraiSlashSequence.Play();
    }

    public override void PlaySound()
    {
    }
}
