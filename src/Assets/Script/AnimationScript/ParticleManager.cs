using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the board's particle effects at board positions, keeps effects following moving cubes, and pauses,
/// resumes or stops them all.
/// </summary>
public class ParticleManager : MonoBehaviour
{
    public const float PARTICLE_LIFETIME = 2f;

    private static ParticleManager instance;
    public static ParticleManager Instance
    {
        get { return instance; }
    }

    [SerializeField]
    private List<ParticleData> particles = new List<ParticleData>();

    [SerializeField]
    private List<GameObject> gameObjectAnimations = new List<GameObject>();

    [SerializeField]
    private List<Camera> particlesCameras = new List<Camera>();

    private List<GameObject> activeParticles = new List<GameObject>();
    private Dictionary<DCCube, GameObject> followedCubes = new Dictionary<DCCube, GameObject>();

    public List<Camera> ParticlesCameras
    {
        get { return this.particlesCameras; }
    }

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// Plays the particle of the given type, or the given prefab, at a board position.
    /// </summary>
    public GameObject PlayParticle(ParticleData.ParticleType type, int gridX, int gridY, float boardYOffset, GameObject particlePrefab = null)
    {
        GameObject prefab = particlePrefab != null ? particlePrefab : this.GetPrefab(type);

        return this.Spawn(prefab, new Vector3(gridX, gridY + boardYOffset, 0));
    }

    /// <summary>
    /// Plays the animation object of the given name at a board position.
    /// </summary>
    public GameObject PlayGameObjectAnimation(string animationName, int gridX, int gridY, float boardYOffset)
    {
        GameObject prefab = this.gameObjectAnimations.Find((animationObject) => animationObject != null && animationObject.name == animationName);

        return this.Spawn(prefab, new Vector3(gridX, gridY + boardYOffset, 0));
    }

    /// <summary>
    /// Plays the charge-up particle of a collected cube at its tile.
    /// </summary>
    public void PlayGachaponChargeUpParticleFromTile(GameTile<Transform> gameTile, DiggyCubesGameScene gameScene, int cubeType)
    {
        this.PlayParticle(ParticleData.ParticleType.GachaponChargeUp, (int)gameTile.X, -(int)gameTile.Y, gameScene.BoardYOffset, null);
    }

    /// <summary>
    /// Plays the particle of the given type on the cube and keeps it on the cube while it moves.
    /// </summary>
    public void FollowCube(ParticleData.ParticleType type, DCCube cube)
    {
        this.UnfollowCube(cube);

        GameObject particle = this.Spawn(this.GetPrefab(type), cube.transform.position);
        if (particle != null)
        {
            this.followedCubes[cube] = particle;
        }
    }

    public void UnfollowCube(DCCube cube)
    {
        GameObject particle;
        if (cube != null && this.followedCubes.TryGetValue(cube, out particle))
        {
            this.followedCubes.Remove(cube);
            this.activeParticles.Remove(particle);
            if (particle != null)
            {
                Destroy(particle);
            }
        }
    }

    public void UnfollowAllCubes()
    {
        foreach (DCCube cube in new List<DCCube>(this.followedCubes.Keys))
        {
            this.UnfollowCube(cube);
        }
    }

    public void UpdateFollowCube()
    {
        foreach (KeyValuePair<DCCube, GameObject> followed in this.followedCubes)
        {
            if (followed.Key != null && followed.Value != null)
            {
                followed.Value.transform.position = followed.Key.transform.position;
            }
        }
    }

    public void PauseParticles()
    {
        foreach (GameObject particle in this.activeParticles)
        {
            if (particle != null)
            {
                foreach (ParticleSystem system in particle.GetComponentsInChildren<ParticleSystem>())
                {
                    system.Pause();
                }
            }
        }
    }

    public void ResumeParticles()
    {
        foreach (GameObject particle in this.activeParticles)
        {
            if (particle != null)
            {
                foreach (ParticleSystem system in particle.GetComponentsInChildren<ParticleSystem>())
                {
                    system.Play();
                }
            }
        }
    }

    public void StopAllParticles()
    {
        this.followedCubes.Clear();

        foreach (GameObject particle in this.activeParticles)
        {
            if (particle != null)
            {
                Destroy(particle);
            }
        }

        this.activeParticles.Clear();
    }

    private GameObject GetPrefab(ParticleData.ParticleType type)
    {
        ParticleData data = this.particles.Find((particle) => particle.Type == type);

        return data != null ? data.Prefab : null;
    }

    private GameObject Spawn(GameObject prefab, Vector3 localPosition)
    {
        if (prefab == null)
        {
            return null;
        }

        GameObject particle = Instantiate(prefab) as GameObject;
        particle.transform.parent = this.transform;
        particle.transform.localPosition = localPosition;
        particle.SetActive(true);

        this.activeParticles.Add(particle);
        this.StartCoroutine(this.RemoveAfterLifetime(particle));

        return particle;
    }

    private System.Collections.IEnumerator RemoveAfterLifetime(GameObject particle)
    {
        yield return new WaitForSeconds(PARTICLE_LIFETIME);

        if (this.followedCubes.ContainsValue(particle))
        {
            yield break;
        }

        this.activeParticles.Remove(particle);
        if (particle != null)
        {
            Destroy(particle);
        }
    }
}
