using UnityEngine;
using Holoville.HOTween;

/**
 * /brief Perform Shoot Bubbles Animation - Snail Fish Skill.
 * /version v1.1
 */
public class DCShootBubblesAnimationScript : DCGachaponAnimation
{
    public DCShootBubblesAnimationScript(Transform pGachaponViewTransform, DiggyCubesGameScene pDcGameScene,
        DCGachapon pGachapon, GameObject pFishObjectView)
        : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {

    }

    protected override void InitializeAnimationFxPrefabs()
    {
        // For six targets (our spec), instantiate seven ShootBubbles prefabs.
        for (int i = 0; i < 7; ++i)
        {
            GameObject bubblesPrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/ShootBubbles") as GameObject;
            GameObject bubblesObject = GameObject.Instantiate(bubblesPrefab) as GameObject;
            // Make fx as part of Gachapon View.
            bubblesObject.transform.parent = this.gachaponViewTransform;
            bubblesObject.transform.localScale = Vector3.one;
            // Assign local position at beginning as zero.
            bubblesObject.transform.localPosition = Vector3.zero;
            // Deactivate the effect at beginning, as the Particle is SetActive(true) by default.
            bubblesObject.GetComponent<DCGachaponAnimationEffect>().DeactivateEffect();
            // Enqueue in the Animation Fx Prefabs queue.
            animationFxPrefabs.Enqueue(bubblesObject);
        }
    }

    public override void PlayAnimation()
    {
        // Count of bubble tweens still flying.
        int pendingTweens = 0;

        // For all of the targets - (0,0), (1,0), (2,0), (0,1), (1,1), (2,1).
        for (int i = 0; i < gachapon.targets.Count; ++i)
        {
            // Get current target.
            GameTile<Transform> target = gachapon.targets[i];

            // If it is blank, skip the following procedure.
            if (IsTargetBlank(target))
            {
                continue;
            }

            // Get target position.
            Vector3 targetPos = ConvertWorldPosToHudCamWorldPos(target.UserData.position);

            // Instantiate fx from queue.
            GameObject shootBubblesFx = animationFxPrefabs.Dequeue() as GameObject;
            animationFxPrefabs.Enqueue(shootBubblesFx);

            // Set the position of shootBubbles.
            shootBubblesFx.transform.localPosition = fishViewObject.transform.localPosition;

            // Prepare animation component for fx.
            DCGachaponAnimationEffect animFx = shootBubblesFx.GetComponent<DCGachaponAnimationEffect>();

            // Activate earlier.
            animFx.ActivateEffect();

            // Move shootBubbles fx towards target - transform it.
            ++pendingTweens;
            HOTween.To(shootBubblesFx.transform, 1.5f, new TweenParms()
                .Prop("position", targetPos)
                .Delay(0.05f * (float)i)
                .OnStart(PlaySound)
                .OnComplete(delegate()
                {
                    // Bubble FishSound

                    if (gachapon.GachaponId == "BUBBLE_FISH")
                    {
                        DCSoundManager.GetInstance().PlaySfx("BubbleFishCollect", true, 0.0f);
                    }

                   // Deactivate the fx.
                    animFx.DeactivateEffect();
                    
                    // If it is the last animation...
                    if (--pendingTweens == 0 && isAnimationDone == false)
                    {
                        // Prepare to end the animation.
                        isAnimationDone = true;
                    }
                }));


            // Fish animation!!.
            HOTween.To(fishViewObject.transform, 1.0f, new TweenParms()
                .Prop("localPosition", Vector3.zero)
                .Ease(EaseType.EaseInOutCubic));
        }
    }

    public override void PlaySound()
    {
        DCSoundManager.GetInstance().PlaySfx("BuiltInBombShootBubbles", true, 0.0f);
    }
}
