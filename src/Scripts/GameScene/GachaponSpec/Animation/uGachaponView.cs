using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pet's slot on the HUD: its charge, the pick of the pet when its mana is full, the choice of its target on the
/// board, and the animation of its power.
/// </summary>
public class uGachaponView : MonoBehaviour
{
    public static Vector3 fishViewHideLocalPosition = new Vector3(0f, -300f, 0f);

    [SerializeField] private Image chargeFillImage;
    [SerializeField] private GameObject fishViewObject;
    [SerializeField] private Animator fishViewAnimator;
    [SerializeField] private ParticleSystem[] emissionParticles;

    private DCGachapon gachapon;
    private DCGachaponAnimation gachaponAnimation;
    private int numberOfTimesUsed;

    public bool EndSelectState;
    public bool IsSelectingTarget;
    public bool IsReadyToFire;

    public DCGachapon Gachapon
    {
        get { return this.gachapon; }
    }

    public Animator FishViewAnimator
    {
        get { return this.fishViewAnimator; }
    }

    public int NumberOfTimesUsed
    {
        get { return this.numberOfTimesUsed; }
    }

    public bool IsAnimationDone
    {
        get { return this.gachaponAnimation == null || this.gachaponAnimation.isAnimationDone; }
    }

    public void Initialize(DCGachapon gachapon)
    {
        this.gachapon = gachapon;
        this.numberOfTimesUsed = 0;
        this.EndSelectState = false;
        this.IsSelectingTarget = false;
        this.IsReadyToFire = false;
        this.UpdateChargeFill();
    }

    /// <summary>
    /// Starts the passive effects of the pet that work from the start of the level.
    /// </summary>
    public void ActivatePreGamePassiveEffects()
    {
        if (this.gachapon != null && this.gachapon.PassiveBehavior == GachaponBehavior.BRING_BONUS)
        {
            this.gachapon.activated = true;
        }
    }

    /// <summary>
    /// Shows how much of the pet's mana cost the level's mana covers.
    /// </summary>
    public void UpdateChargeFill()
    {
        if (this.chargeFillImage != null && this.gachapon != null)
        {
            this.chargeFillImage.fillAmount = Mathf.Clamp01((float)DiggyCubesGameScene.Instance.Mana / this.gachapon.GetCurrentManaCost());
        }
    }

    /// <summary>
    /// The player picks the pet: with full mana, it waits for a target on the board, or takes random targets.
    /// </summary>
    public void OnClick()
    {
        DiggyCubesGameScene gameScene = DiggyCubesGameScene.Instance;
        if (this.gachapon == null || !this.gachapon.IsManaRequirementMet
            || gameScene.GetCurrentDiggyCubesFlowState() != (int)DiggyCubesFlow.GameState.WaitForUserInput)
        {
            return;
        }

        gameScene.usedGachaponView = this;
        gameScene.ResetTilesInteracted();

        if (this.gachapon.IsTargetRandom)
        {
            this.gachapon.TargetSystem.IdentifyRandomTargets(true);
            this.Fire();
        }
        else
        {
            this.IsSelectingTarget = true;
        }
    }

    /// <summary>
    /// Takes the tile picked on the board as the pet's target and fires it.
    /// </summary>
    private void Update()
    {
        if (!this.IsSelectingTarget)
        {
            return;
        }

        DiggyCubesGameScene gameScene = DiggyCubesGameScene.Instance;
        if (gameScene.GetCurrentDiggyCubesFlowState() != (int)DiggyCubesFlow.GameState.GachaSelectTarget || gameScene.PickedGameTile == null)
        {
            return;
        }

        this.gachapon.targets.Clear();
        this.gachapon.TargetSystem.FindTargetsFromSelectedTile(gameScene.PickedGameTile);
        this.EndSelection();
        this.Fire();
    }

    /// <summary>
    /// Ends the choice of a target; the flow goes back to waiting for the player.
    /// </summary>
    public void EndSelection()
    {
        this.IsSelectingTarget = false;
        this.EndSelectState = true;
    }

    private void Fire()
    {
        DiggyCubesGameScene.Instance.Mana -= this.gachapon.GetCurrentManaCost();
        DiggyCubesGameScene.Instance.UGuiHUD.UpdateManaFillImage();
        this.IsReadyToFire = true;
    }

    /// <summary>
    /// Plays the animation of the pet's power.
    /// </summary>
    public void PlayAnimation()
    {
        this.numberOfTimesUsed++;
        this.gachaponAnimation = this.CreateAnimation();

        if (this.gachaponAnimation != null)
        {
            this.gachaponAnimation.isAnimationDone = false;
            this.gachaponAnimation.PlayAnimation();
            this.gachaponAnimation.PlaySound();
        }
    }

    public void ToggleEnableEmissionsOfParticles(bool enable)
    {
        if (this.emissionParticles == null)
        {
            return;
        }

        foreach (ParticleSystem particle in this.emissionParticles)
        {
            if (particle == null)
            {
                continue;
            }

            if (enable)
            {
                particle.Play();
            }
            else
            {
                particle.Stop();
            }
        }
    }

    private DCGachaponAnimation CreateAnimation()
    {
        DiggyCubesGameScene gameScene = DiggyCubesGameScene.Instance;

        switch (this.gachapon.AnimationCode)
        {
            case GachaponAnimationCode.InkSplash:
                return new DCInkSplashAnimationScript(this.transform, gameScene, this.gachapon, this.fishViewObject);
            case GachaponAnimationCode.LightOrb:
                return new DCLightOrbAnimationScript(this.transform, gameScene, this.gachapon, this.fishViewObject);
            case GachaponAnimationCode.Rainbow:
                return new DCRainbowAnimationScript(this.transform, gameScene, this.gachapon, this.fishViewObject);
            case GachaponAnimationCode.SamuraiSlash:
                return new DCSamuraiSlashAnimationScript(this.transform, gameScene, this.gachapon, this.fishViewObject);
            case GachaponAnimationCode.ShootBubbles:
                return new DCShootBubblesAnimationScript(this.transform, gameScene, this.gachapon, this.fishViewObject);
            case GachaponAnimationCode.ShootPlunger:
                return new DCShootPlungerAnimationScript(this.transform, gameScene, this.gachapon, this.fishViewObject);
            case GachaponAnimationCode.ShootShuriken:
                return new DCShootShurikenAnimationScript(this.transform, gameScene, this.gachapon, this.fishViewObject);
            default:
                return null;
        }
    }
}
