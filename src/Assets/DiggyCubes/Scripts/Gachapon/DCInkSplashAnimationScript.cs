using UnityEngine;
using System.Collections;
using Holoville.HOTween;

/**
 * /brief Perform Ink Fish skill.
 */
public class DCInkSplashAnimationScript : DCGachaponAnimation
{
    public DCInkSplashAnimationScript(Transform pGachaponViewTransform, DiggyCubesGameScene pDcGameScene,
        DCGachapon pGachapon, GameObject pFishObjectView)
        : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {

    }

    /// <summary>
    /// One projectile instance is created here, parked inactive under the gachapon view and reused
    /// on every play through the queue.
    /// </summary>
    protected override void InitializeAnimationFxPrefabs()
    {
        // Get board size.
        int tWidth = dcGameScene.BoardWidth;
        int tHeight = dcGameScene.BoardHeight;

        // Instantiate Little Red projectile prefab.
        GameObject projectilePrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/VFX_LITTLE_RED") as GameObject;
        GameObject projectileObject = GameObject.Instantiate(projectilePrefab) as GameObject;
        // Make fx as part of Gachapon View.
        projectileObject.transform.parent = this.gachaponViewTransform;
        projectileObject.transform.localScale = Vector3.one;
        // Deactivate the object for later animation(saved for ti rest of the feature).
        projectileObject.SetActive(false);
        animationFxPrefabs.Enqueue(projectileObject);
    }

    /// <summary>
    /// Timeline: 2 s move to the board centre, 2.5 s hold while the ink plays, then a 1 s return,
    /// about 5.5 s in all.
    /// </summary>
    public override void PlayAnimation()
    {
        // Retrieve Fish Animator.
        Animator tFishAnimator = gachaponView.FishViewAnimator;
        // Reset animation speed.
        tFishAnimator.speed = 1.0f;

        // Width and height are also captured by the completion delegate below. The centre tile is
        // [width / 2, height / 2], so a 7 x 9 board gives [3, 4].
        int tWidth = dcGameScene.BoardWidth;
        int tHeight = dcGameScene.BoardHeight;


        // Save middle cube.
        GameTile<Transform> levelMiddleTile = dcGameScene.DCGameBoardProperty[tWidth / 2, tHeight / 2];

        // Get actual middle world position.
        Vector3 leftStartPos = ConvertWorldPosToHudCamWorldPos(levelMiddleTile.UserData.position);
        // Set the position, so the fish is not directly on top of fishView.
        leftStartPos.x--;

        // Create Tween Sequence for sequential animation.
        Sequence tInkFishSkillSequence = new Sequence();

        // Fish Moving to front.
        tInkFishSkillSequence.Append(HOTween.To(fishViewObject.transform, 2.0f, new TweenParms()
            .Prop("position", leftStartPos)
            .Ease(EaseType.EaseInOutCubic)
            .OnComplete(delegate()
                        {
                            // Play fx
                            gachaponView.FishViewAnimator.SetTrigger("action");

                            // Deque the Projectile Prefab.
                            GameObject tProjectilePrefab = animationFxPrefabs.Dequeue() as GameObject;
                            // Queue again.
                            animationFxPrefabs.Enqueue(tProjectilePrefab);

                            // Get the top-left local pos - must+1.
                            Vector3 tTopLeftPos = dcGameScene.DCGameBoardProperty[tWidth / 2, 0].UserData.position;
                            // The projectile starts one world unit above the row 0 tile of the
                            // middle column.
                            tTopLeftPos.y += 1;
                            // Set the top-left local pos.
                            tProjectilePrefab.transform.position = tTopLeftPos;

                            // First, deactivate it.
                            tProjectilePrefab.SetActive(false);
                            // Then, reactivate again, to let it play(RESTART).
                            tProjectilePrefab.SetActive(true);
                        })
            )
        );

        // Wait for 2.5 seconds of ink projectile.
        tInkFishSkillSequence.AppendInterval(2.5f);

        // Fish moving back based on given 'Invisible Position'.
        tInkFishSkillSequence.Append(HOTween.To(fishViewObject.transform, 1.0f, new TweenParms()
            .Prop("localPosition", uGachaponView.fishViewHideLocalPosition)
            .Ease(EaseType.EaseInOutCubic)
            .OnStart(delegate()
                     {
                        // The flag is raised when the return tween starts, so callers see the
                        // skill as done while the fish is still moving back.
                        isAnimationDone = true;

                         // Reset all fxAnimation.
                         for(int i = 0; i < animationFxPrefabs.Count; ++i)
                         {
                             // Deactivate the object for later animation(saved for ti rest of the feature).
                             GameObject fxInstance = animationFxPrefabs.Dequeue() as GameObject;
                             // Dequeue and Enqueue rotate the queue, so a loop bounded by Count
                             // visits each instance exactly once and leaves the order unchanged.
                             // fxInstance is declared inside the loop body, so each delayed
                             // delegate captures its own instance.
                             animationFxPrefabs.Enqueue(fxInstance);

                             // Call coroutine to _Deactivation.
                             gachaponView.StartCoroutine(DelayedAction(2.0f, delegate()
                                        {
                                            // This runs 2 s after the return starts, so the ink
                                            // stays visible about one second after the 1 s return
                                            // tween ends.
                                            fxInstance.SetActive(false);
                                        }));
                         }
                     })
            )
        );

        // Play the bloody sequence!!
        tInkFishSkillSequence.Play();
    }

    public override void PlaySound()
    {
    }
}
