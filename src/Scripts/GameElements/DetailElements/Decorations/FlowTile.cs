/*
 * Reveals a tile with a shader mask sweep. Flow picks a gradient mask by direction and writes it,
 * together with _AnimTime 0, to both this renderer's material and openTile's. It then tweens
 * animTime from 0 to 1 over flowSpeed after a delay based on depth, copying each value into both
 * materials. A particle animation for the same direction starts after the same delay. When the
 * sequence ends, both materials get _AnimTime 3, the particles are hidden and the callback runs. A
 * backup timer at 1.25 times (delay + flowSpeed) makes Update force the same end state without
 * calling the callback.
 */
using UnityEngine;
using Holoville.HOTween;

public class FlowTile : MonoBehaviour 
{
    public delegate void OnFlowComplete();
    
    [SerializeField] private Material revealMaterial;
    [SerializeField] private FlowInfo[] flowInfo;
    [SerializeField] private float flowSpeed;

    public float FlowSpeed { get { return flowSpeed; } }
    
    /// <summary>
    /// Public so that HOTween can tween it by name through Prop("animTime").
    /// </summary>
    public float animTime = 0f;
    
    private OnFlowComplete callback;
    
    private Animation currPartFlow;
    
    private bool recheckFlowCompletion = false;
    
    private GameObject openTile;
    
    public void Flow(FLOW_DIRECTION direction, int depth, OnFlowComplete onCompleteCallback, GameObject openTile)
    {        
        float flowRange = renderer.material.GetFloat("_BrightRange");
        // Each step in depth starts flowRange seconds before the previous tile ends, so the sweeps
        // overlap: with flowSpeed 1 and _BrightRange 0.25, depth 2 waits 2 × 0.75 = 1.5 seconds.
        float delay = depth * (flowSpeed - flowRange);
        this.openTile = openTile;
        PlayFlowMask(direction, delay, onCompleteCallback);
        PlayFlowParticle(direction, delay);
    }
    
    private void PlayFlowMask(FLOW_DIRECTION direction, float delay, OnFlowComplete onCompleteCallback)
    {
        SpriteRenderer spr = GetComponent<SpriteRenderer>();
        // With no SpriteRenderer the mask tween and the callback are skipped, but Flow still
        // starts the particle afterwards.
        if(spr == null) 
        {
            if(!DiggyCubesGameScene.DISABLE_LOGS)
                Debug.LogWarning("NO RENDERER FOUND IN FLOW TILE!");
            return;
        }

        spr.enabled = true;

        Texture gradientMask = GetGradientMask(direction);  
        renderer.material.SetTexture("_AnimMask", gradientMask);    
        this.openTile.renderer.material.SetTexture("_AnimMask", gradientMask);
        
        renderer.material.SetFloat("_AnimTime", 0);  
        this.openTile.renderer.material.SetFloat("_AnimTime", 0);
        
        animTime = 0.0f;
        this.callback = onCompleteCallback;
        
        Sequence moveFlow = new Sequence();

        moveFlow.ApplyCallback(CallbackType.OnComplete, OnFlowCompleteCallback);
        
        TweenParms flowTween = new TweenParms();
        flowTween.Prop("animTime", 1f);
        flowTween.Ease(EaseType.Linear);
        flowTween.OnUpdate(UpdateAnimTime);
        
        // Inserting at the delay puts the wait inside the sequence, so OnFlowCompleteCallback
        // fires after delay + flowSpeed.
        moveFlow.Insert(delay, HOTween.To(this, this.flowSpeed, flowTween) );

        
        moveFlow.Play();
        
        APLHOTweenTimer timer = new APLHOTweenTimer();
        // For delay 1.5 and flowSpeed 1, the flag is set at (1.5 + 1) × 1.25 = 3.125 seconds.
        timer.Start( (delay + flowSpeed) * 1.25f, 
                      ()=>
                      {
                          this.recheckFlowCompletion = true;
                      });
    }
    
    /// <summary>
    /// Applies the finished state on the next frame after the backup timer: it hides a still-active
    /// particle parent and sets both materials to _AnimTime 3, then clears the flag so this runs
    /// once.
    /// </summary>
    void Update()
    {
        if(this.recheckFlowCompletion)
        {
            if(this.currPartFlow != null && this.currPartFlow.transform.parent.gameObject.activeInHierarchy)
            {
                this.currPartFlow.transform.parent.gameObject.SetActive(false);
            }
            
            renderer.material.SetFloat("_AnimTime", 3f);  
            this.openTile.renderer.material.SetFloat("_AnimTime", 3f);
            this.recheckFlowCompletion = false;
        }
    }
    
    /// <summary>
    /// Uses the first FlowInfo whose direction matches, and falls back to revealMaterial's
    /// _AnimMask when none does.
    /// </summary>
    private Texture GetGradientMask(FLOW_DIRECTION direction)
    {
        foreach( FlowInfo info in flowInfo)
        {
            if(info.FlowDirection == direction)
            {
                return info.FlowTexture;
            }
        }
        
        return revealMaterial.GetTexture("_AnimMask");
    }
    
    private void UpdateAnimTime()
    {
        renderer.material.SetFloat("_AnimTime", animTime);
        this.openTile.renderer.material.SetFloat("_AnimTime", animTime);
    }
    
    private void OnFlowCompleteCallback()
    {     
        renderer.material.SetFloat("_AnimTime", 3f);  
        this.openTile.renderer.material.SetFloat("_AnimTime", 3f);
        
        if(this.currPartFlow != null)
        {
            this.currPartFlow.Stop();
            this.currPartFlow.transform.parent.gameObject.SetActive(false);
        }
        
        
        
        if(this.callback != null)
            this.callback();
    }
    
    /// <summary>
    /// Rotates the particle animation's parent, not the animation's own object; the parent stays
    /// hidden until the delay has passed.
    /// </summary>
    private void PlayFlowParticle(FLOW_DIRECTION direction, float delay)
    {
        this.currPartFlow = null;
        foreach( FlowInfo info in flowInfo)
        {
            if(info.FlowDirection == direction)
            {
                this.currPartFlow = info.FlowParticleAnimation;
                this.currPartFlow.transform.parent.localRotation = Quaternion.Euler( info.FlowParticleRotation );
                
                break;
            }
        }
        
        if( this.currPartFlow == null)
            return;
        
        APLHOTweenTimer timer = new APLHOTweenTimer();
        timer.Start(delay,  ()=>
                            {
                                this.currPartFlow.transform.parent.gameObject.SetActive(true);
                                this.currPartFlow.Play();
                            });
        
    }
    
    /// <summary>
    /// Clears only this tile's material and flag; openTile's _AnimTime is left as it was.
    /// </summary>
    public void ResetFlowTile()
    {
        this.recheckFlowCompletion = false;
        renderer.material.SetFloat("_AnimTime", 0);  
        this.animTime = 0;
    }
}

/// <summary>
/// Inspector settings for one flow direction: its gradient mask, its particle animation and the
/// rotation applied to that animation's parent.
/// </summary>
[System.Serializable]
public class FlowInfo 
{
    [SerializeField] private FLOW_DIRECTION direction;
    [SerializeField] private Texture gradientTexture;
    [SerializeField] private Animation flowParticleAnimation;
    [SerializeField] private Vector3 flowPartRotation = Vector3.zero;
    
    public FLOW_DIRECTION FlowDirection { get { return this.direction; } }
    public Texture FlowTexture { get { return this.gradientTexture; } }
    public Animation FlowParticleAnimation { get { return this.flowParticleAnimation; } }
    public Vector3 FlowParticleRotation { get { return this.flowPartRotation; } }
}
