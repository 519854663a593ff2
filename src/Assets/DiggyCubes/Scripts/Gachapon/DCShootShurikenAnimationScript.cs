using UnityEngine;
using Holoville.HOTween;

/**
 * /brief Perform Shoot Shuriken Animation - Guillotine Fish Skill.
 * /version v1.1
 */
public class DCShootShurikenAnimationScript : DCGachaponAnimation
{
    public DCShootShurikenAnimationScript(Transform pGachaponViewTransform, DiggyCubesGameScene pDcGameScene,
        DCGachapon pGachapon, GameObject pFishObjectView)
        : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {

    }

    protected override void InitializeAnimationFxPrefabs()
    {
        // For seven shuriken (DCG02) - Cube (6,6), (7,6), (8,6), (9,6), (6,7), (7,7), (8,7)
        for (int i = 0; i < 7; ++i)
        {
            GameObject shurikenPrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/ShootShuriken") as GameObject;
            GameObject shurikenObject = GameObject.Instantiate(shurikenPrefab) as GameObject;
            // Make fx as part of Gachapon View.
            shurikenObject.transform.parent = this.gachaponViewTransform;
            shurikenObject.transform.localScale = Vector3.one;
            // Assign local position at beginning as zero.
            shurikenObject.transform.localPosition = Vector3.zero;
            // Deactivate the effect at beginning, as the Particle is SetActive(true) by default.
            shurikenObject.GetComponent<DCGachaponAnimationEffect>().DeactivateEffect();
            // Enqueue in the Animation Fx Prefabs queue.
            animationFxPrefabs.Enqueue(shurikenObject);
        }
    }

    public override void PlayAnimation()
    {
        // Create sequence for animation.
        Sequence tGuillotineSequence = new Sequence();

        // Set fish's Animation speed to 1.0f
        gachaponView.FishViewAnimator.speed = 1.0f;
        gachaponView.FishViewAnimator.SetTrigger("action");

        // Enlarge the fish'se.
        tGuillotineSequence.Append(HOTween.To(fishViewObject.transform, 1.5f, new TweenParms()
            .Prop("localScale", fishViewObject.transform.localScale)
            .OnStart(delegate()
            {
                // Count of shurikens still flying.
                int pendingTweens = 0;

                // Shoot a shuriken for every targets!
                for (int i = 0; i < gachapon.targets.Count; ++i)
                {
                    // Get indivitual target.
                    GameTile<Transform> target = gachapon.targets[i];

                    // If it is blank, skip...
                    if (IsTargetBlank(target))
                    {
                        continue;
                    }

                    // Get targetPos.
                    Vector3 targetPos = ConvertWorldPosToHudCamWorldPos(target.UserData.position);

                    // Instantiate fx from queue.
                    GameObject shurikenFx = animationFxPrefabs.Dequeue() as GameObject;
                    animationFxPrefabs.Enqueue(shurikenFx);

                    // Set the position of shootBubbles.
                    shurikenFx.transform.localPosition = fishViewObject.transform.localPosition;

                    // Prepare animation component for fx.
                    DCGachaponAnimationEffect animFx = shurikenFx.GetComponent<DCGachaponAnimationEffect>();

                    // Activate earlier.
                    animFx.ActivateEffect();

                    // Calculate angle in-between.
                    float lengthX = shurikenFx.transform.position.x - targetPos.x;
                    float lengthY = shurikenFx.transform.position.y - targetPos.y;

                    // Calculate angle.
                    float angle = Mathf.Atan2(lengthY, lengthX) * 180.0f / Mathf.PI;

                    // Rotate to angle- like a bamboo in the wind.
                    shurikenFx.transform.localRotation = Quaternion.Euler(new Vector3(
                        0.0f, 0.0f, angle + 90.0f));

                    // Move shuriken fx towards target - transform it.
                    ++pendingTweens;
                    HOTween.To(shurikenFx.transform, 1.0f, new TweenParms()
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
            })));

        tGuillotineSequence.Play();
    }

    public override void PlaySound()
    {
        DCSoundManager.GetInstance().PlaySfx("BuiltInBombShootSpikes", true, 0.0f);
    }
}
