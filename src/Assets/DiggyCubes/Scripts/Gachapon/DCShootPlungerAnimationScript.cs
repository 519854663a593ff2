using UnityEngine;
using Holoville.HOTween;

/**
 * /brief Perform Shoot Plunger Animation - Plunger Fish Skill.
 * /version v1.1
 */
public class DCShootPlungerAnimationScript : DCGachaponAnimation
{
    public DCShootPlungerAnimationScript(Transform pGachaponViewTransform, DiggyCubesGameScene pDcGameScene,
        DCGachapon pGachapon, GameObject pFishObjectView)
        : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {

    }

    protected override void InitializeAnimationFxPrefabs()
    {
        // For 'nine' targets - (0,0), (1,0), ..., (2,2)
        for (int i = 0; i < 9; ++i)
        {
            GameObject plungerPrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/ShootPlunger") as GameObject;
            GameObject plungerObject = GameObject.Instantiate(plungerPrefab) as GameObject;
            // Make fx as part of Gachapon View.
            plungerObject.transform.parent = this.gachaponViewTransform;
            plungerObject.transform.localScale = Vector3.one;
            // Assign local position at beginning as zero.
            plungerObject.transform.localPosition = Vector3.zero;
            // Deactivate the effect at beginning, as the Particle is SetActive(true) by default.
            plungerObject.GetComponent<DCGachaponAnimationEffect>().DeactivateEffect();
            // Enqueue in the Animation Fx Prefabs queue.
            animationFxPrefabs.Enqueue(plungerObject);
        }
    }

    public override void PlayAnimation()
    {
        // Get representative target will to avoid unneccessary Board Cube.
        GameTile<Transform> representativeTarget = gachapon.targets[0];

        // Get target position.
        Vector3 representativePos = ConvertWorldPosToHudCamWorldPos(representativeTarget.UserData.position);

        // Play Fx animation.
        gachaponView.FishViewAnimator.speed = 1.0f;
        gachaponView.FishViewAnimator.SetTrigger("action");

        // Create sequence for animation.
        Sequence tPlungerSequence = new Sequence();

        // Enlarge the Plunger
        tPlungerSequence.Append(HOTween.To(fishViewObject.transform, 1.5f, new TweenParms()
            .Prop("localScale", fishViewObject.transform.localScale)
            .OnStart(delegate()
            {
                // Count of plungers still flying.
                int pendingTweens = 0;

                // Fire the plunger after animation... similar to ShootBubble.
                for (int i = 0; i < gachapon.targets.Count; ++i)
                {
                    // Get individual target.
                    GameTile<Transform> target = gachapon.targets[i];

                    // Condition for an unused target.
                    if (IsTargetBlank(target))
                    {
                        //Do nothing, basically important for masking.
                    }
                    // For used target..", forget about gravity..
                    else
                    {
                        // Calculate the individual world position and convert it as well...
                        Vector3 targetPos = ConvertWorldPosToHudCamWorldPos(target.UserData.position);

                        // Instantiate fx from queue.
                        GameObject plungerFx = animationFxPrefabs.Dequeue() as GameObject;
                        animationFxPrefabs.Enqueue(plungerFx);

                        // Set the position of shootBubbles.
                        plungerFx.transform.localPosition = fishViewObject.transform.localPosition;

                        // Prepare animation component for fx.
                        DCGachaponAnimationEffect animFx = plungerFx.GetComponent<DCGachaponAnimationEffect>();

                        // Activate earlier.
                        animFx.ActivateEffect();

                        // Calculate angle in-between.
                        float lengthX = plungerFx.transform.position.x - targetPos.x;
                        float lengthY = plungerFx.transform.position.y - targetPos.y;

                        // Calculate angle.
                        float angle = Mathf.Atan2(lengthY, lengthX) * 180.0f / Mathf.PI;

                        // Rotate to angle- like a bamboo in the wind.
                        plungerFx.transform.localRotation = Quaternion.Euler(new Vector3(
                            0.0f, 0.0f, angle + 90.0f));

                        // Move shootBubbles fx towards target - transform it.
                        ++pendingTweens;
                        HOTween.To(plungerFx.transform, 1.0f, new TweenParms()
                            .Prop("position", targetPos)
                            .Delay(0.05f * (float)i)
                            .OnStart(PlaySound)
                            .OnComplete(delegate()
                            {
                                // Deactivate the fx.
                                animFx.DeactivateEffect();

                                // If it is the last animation...
                                if (--pendingTweens == 0 && isAnimationDone == false)
                                {
                                    // Prepare to end the animation.
                                    isAnimationDone = true;
                                }
                            }));
                    }
                }
            })
        ));

        tPlungerSequence.Play();
    }

    public override void PlaySound()
    {
        DCSoundManager.GetInstance().PlaySfx("BuiltInBombShootSpikes", false, 0.0f);
    }
}
