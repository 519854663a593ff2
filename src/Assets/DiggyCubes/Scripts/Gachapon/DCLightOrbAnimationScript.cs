using UnityEngine;
using Holoville.HOTween;
using System;

/**
 * /brief Perform Light Orb Skill in DCGacahpon part.
 */
public class DCLightOrbAnimationScript : DCGachaponAnimation
{
    public DCLightOrbAnimationScript(Transform pGachaponViewTransform, DiggyCubesGameScene dcGameScene,
        DCGachapon pGachapon, GameObject pFishObjectView)
        : base(pGachaponViewTransform, dcGameScene, pGachapon, pFishObjectView)
    {

    }

    protected override void InitializeAnimationFxPrefabs()
    {
        // Add the order: FishViewObject Fx.
        for (int i = 0; i < 30; ++i)
        {
            // Retrieve Particle Prefab.
            GameObject lightOrbPrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/LightOrb") as GameObject;
            // Instantiate it from the Prefab.
            GameObject lightOrbObject = GameObject.Instantiate(lightOrbPrefab) as GameObject;
            // Make fx as part of Gachapon View.
            lightOrbObject.transform.parent = this.gachaponViewTransform;
            lightOrbObject.transform.localScale = Vector3.one;
            // Assign local position at beginning as zero.
            lightOrbObject.transform.localPosition = Vector3.zero;
            // Deactivate the effect at beginning, as the Particle is SetActive(true) by default.
            lightOrbObject.GetComponent<DCGachaponAnimationEffect>().DeactivateEffect();
            // Enqueue in the Animation Fx Prefabs queue.
            animationFxPrefabs.Enqueue(lightOrbObject);
        }

        // Instantiate auxiliary particle for line bending.
        GameObject auxiliaryPrefab = Resources.Load("Prefabs/Gachapon/GachaponEffects/LightOrbAux") as GameObject;
        GameObject auxiliaryObject = GameObject.Instantiate(auxiliaryPrefab) as GameObject;
        // Retrieve auxiliary particle reference.
        auxiliaryParticleSystem = auxiliaryObject.particleSystem;
        // Set simulation space into world space.
        auxiliaryParticleSystem.simulationSpace = ParticleSystemSimulationSpace.World;
        // Put the auxiliary object as per its wont.
        auxiliaryParticleSystem.gameObject.transform.parent = this.gachaponViewTransform;
        auxiliaryParticleSystem.gameObject.transform.localScale = Vector3.one;
        auxiliaryParticleSystem.gameObject.transform.localPosition = Vector3.zero;

        // Done
    }

    public override void PlayAnimation()
    {
        // Sequence variable.
        Sequence tLightOrbSequence = new Sequence();

        // Scale up the view fish and seek out center of the board.
        fishViewObject.transform.localScale = new Vector3(1.75f, 1.75f, 1.75f);

        // Rotate fishView for a few time while moving to center of the board with transparency effect.
        tLightOrbSequence.Append(HOTween.To(fishViewObject.transform, 1.0f, new TweenParms()
            .Prop("rotation", fishViewObject.transform.rotation)
            .OnStart(delegate()
            {
                // Get world position of the Center of the Game Board.
                GameTile<Transform> middleBoardCube = this.dcGameScene.DCGameBoardProperty
                    [dcGameScene.BoardWidth / 2, 0];
                Vector3 middleBoardCubePos = middleBoardCube.UserData.position;

                // Convert it to Gachapon HUD UI.
                middleBoardCubePos = dcGameScene.UGuiHUD.UGuiCamera.ScreenToWorldPoint(
                    dcGameScene.MainCamera.WorldToScreenPoint(middleBoardCubePos));
                // Set the 'z' axis to 0.0f (for 2D).
                middleBoardCubePos.z = 0.0f;

                // Auxiliary particle system follows the fishView.
                if (auxiliaryParticleSystem != null)
                {
                    // Toggle position.
                    auxiliaryParticleSystem.transform.position = this.fishViewObject.transform.position;
                    // Emit particle.
                    auxiliaryParticleSystem.Emit(1);
                }

                // Set the position to middle board.
                fishViewObject.transform.position = middleBoardCubePos;

                // Auxiliary particle system follows the fishView.
                if (auxiliaryParticleSystem != null)
                {
                    // Toggle position.
                    auxiliaryParticleSystem.transform.position = this.fishViewObject.transform.position;
                    // Emit particle.
                    auxiliaryParticleSystem.Emit(2);
                }
            })));

        // Stop for 0.5 seconds
        tLightOrbSequence.Append(HOTween.To(fishViewObject.transform, 0.5f, new TweenParms()
            .Prop("rotation", fishViewObject.transform.rotation)
            .OnStart(delegate()
            {
                // Do nothing...
            })));

        // Let the fishView to do something as well~
        tLightOrbSequence.Append(HOTween.To(fishViewObject.transform, 0.25f, new TweenParms()
            .Prop("rotation", fishViewObject.transform.rotation)
            .OnStart(delegate()
            {
                // Get world position of the Center of the Game Board.
                GameTile<Transform> middleBoardCube = this.dcGameScene.DCGameBoardProperty
                    [dcGameScene.BoardWidth / 2, dcGameScene.BoardHeight / 2];
                Vector3 middleBoardCubePos = middleBoardCube.UserData.position;

                // Convert it to Gachapon HUD UI.
                middleBoardCubePos = dcGameScene.UGuiHUD.UGuiCamera.ScreenToWorldPoint(
                    dcGameScene.MainCamera.WorldToScreenPoint(middleBoardCubePos));
                // Set the 'z' axis to 0.0f (for 2D).
                middleBoardCubePos.z = 0.0f;

                // Auxiliary particle system follows the fishView.
                if (auxiliaryParticleSystem != null)
                {
                    // Toggle position.
                    auxiliaryParticleSystem.transform.position = this.fishViewObject.transform.position;
                    // Emit particle.
                    auxiliaryParticleSystem.Emit(1);
                }

                // Set the position to middle board.
                fishViewObject.transform.position = middleBoardCubePos;

                // Auxiliary particle system follows the fishView.
                if (auxiliaryParticleSystem != null)
                {
                    // Toggle position.
                    auxiliaryParticleSystem.transform.position = this.fishViewObject.transform.position;
                    // Emit particle.
                    auxiliaryParticleSystem.Emit(1);
                }

                // Tween dim background.
                TweenDim();
            })));

        // Stop for 1.5 seconds
        tLightOrbSequence.Append(HOTween.To(fishViewObject.transform, 1.5f, new TweenParms()
            .Prop("rotation", fishViewObject.transform.rotation)
            .OnStart(delegate()
            {
                // Do nothing...
            })));

        // Let the fishView release the projectile fx.
        tLightOrbSequence.Append(HOTween.To(fishViewObject.transform, 1.5f, new TweenParms()
            .Prop("rotation", fishViewObject.transform.rotation)
            .OnStart(delegate()
            {
                // Number of orbs still flying.
                int remainingOrbs = 0;
                // Iterate through the gachapon targets.
                for (int i = 0; i < gachapon.targets.Count; ++i)
                {
                    // Get individual target.
                    GameTile<Transform> target = gachapon.targets[i];

                    // If it is blank, skip.
                    if (IsTargetBlank(target))
                    {
                        continue;
                    }

                    ++remainingOrbs;
                    // Get fishView object position.
                    Vector3 startPos = fishViewObject.transform.position;

                    // Calculate the individual world position and convert it as well...
                    Vector3 movePos = ConvertWorldPosToHudCamWorldPos(target.UserData.position);

                    // Instantiate a new one from fx FIFO queue.
                    GameObject lightOrbFx = animationFxPrefabs.Dequeue() as GameObject;
                    animationFxPrefabs.Enqueue(lightOrbFx);

                    // Set the initial fx position to be 'startPos'.
                    lightOrbFx.transform.position = startPos;

                    // Get the animation part of the fx
                    DCGachaponAnimationEffect animFx = lightOrbFx.GetComponent<DCGachaponAnimationEffect>();
                    // Activate effect.
                    animFx.ActivateEffect();

                    // Calculate angle in-between.
                    float lengthX = lightOrbFx.transform.position.x - movePos.x;
                    float lengthY = lightOrbFx.transform.position.y - movePos.y;

                    // Smeth like this.
                    float angle = Mathf.Atan2(lengthY, lengthX) * 180.0f / Mathf.PI;
                    // Set angular rotation, with extra '90' degree rotation.
                    lightOrbFx.transform.localRotation = Quaternion.Euler(new Vector3(
                        0.0f, 0.0f, angle + 90.0f));

                    // Then, it it must have particle fx.

                    // Particle bomb moving.
                    HOTween.To(lightOrbFx.transform, 1.0f, new TweenParms()
                        .Prop("position", movePos)
                        .Delay(0.05f * (float)i)    // Make it more organic right?
                        .OnComplete(delegate()
                        {

                             // Then Play particle collision fx.
                            animFx.DeactivateEffect();

                            // Play particle collision fx.
                            animFx.PlayCollisionParticles();

                            // If it is the last animation...
                            if (--remainingOrbs <= 0 && !isAnimationDone)
                            {
                                // Prepare to end the animation.
                                isAnimationDone = true;

                                // Undim after projectile.
                                TweenUndim();
                            }
                        }));
                }
            })));

        //// Stop for 1.5 seconds
        tLightOrbSequence.Append(HOTween.To(fishViewObject.transform, 1.5f, new TweenParms()
            .Prop("rotation", fishViewObject.transform.rotation)
            .OnStart(delegate()
            {
                // Do nothing...
            })));

        //// Do final animation...
        tLightOrbSequence.Append(HOTween.To(fishViewObject.transform, 0.25f, new TweenParms()
            .Prop("rotation", fishViewObject.transform.rotation)
            .OnStart(delegate()
            {
                // Auxiliary particle system follows the fishView.
                if (auxiliaryParticleSystem != null)
                {
                    // Toggle position.
                    auxiliaryParticleSystem.transform.position = this.fishViewObject.transform.position;
                    // Emit particle.
                    auxiliaryParticleSystem.Emit(1);
                }

                // Toggle fish view object's position to 'zero'.
                fishViewObject.transform.localPosition = Vector3.zero;

                // Auxiliary particle system follows the fishView.
                if (auxiliaryParticleSystem != null)
                {
                    // Toggle position.
                    auxiliaryParticleSystem.transform.position = this.fishViewObject.transform.position;
                    // Emit particle.
                    auxiliaryParticleSystem.Emit(1);
                }
            })
            .OnComplete(delegate()
            {
                // Restore scaling to '1'.
                HOTween.To(fishViewObject.transform, 1.5f, new TweenParms()
                    .Prop("localScale", Vector3.one));
            })));


        // Play animation, Play!
        tLightOrbSequence.Play();
    }

    public override void PlaySound()
    {
        // Done..
    }
}
