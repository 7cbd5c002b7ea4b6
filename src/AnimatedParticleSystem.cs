/*
 * Steps the sibling ParticleSystem by hand using real time, so its animation ignores
 * Time.timeScale. Enabling the object plays the system, and disabling it stops and clears the
 * system.
 */
using UnityEngine;

[System.Serializable]
public class AnimatedParticleSystem : MonoBehaviour
{
    public bool startUp = false;

    private ParticleSystem particles;

    private float lastTime;

    private ParticleSystem.Particle[] particleArray; 

    private void Awake()
    {
        particles = GetComponent<ParticleSystem>();
    }

    private void Start()
    {
        lastTime = Time.realtimeSinceStartup;
    }

    private void Update()
    {
        float _deltaTime = Time.realtimeSinceStartup - lastTime;

        particles.Simulate(_deltaTime, true, false);

        lastTime = Time.realtimeSinceStartup;
    }

    private void OnEnable()
    {
        // Resets the clock so that the first Update after re-enabling does not simulate the time
        // spent disabled.
        lastTime = Time.realtimeSinceStartup;
        particles.Play();
    }

    private void OnDisable()
    {
        particles.Stop();
        particles.Clear();
    }
}
